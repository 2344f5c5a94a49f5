/*
 * Wraps the data platform's relation-graph service: finding or creating a graph instance for a
 * graph type, and adding, deleting and querying relations between a from id and a to id inside it.
 * Apart from the global definition lookup, every request carries the current project's Password
 * and Id in its query string, so RALVANOControl.ProjectCur must be set first. Failures come back
 * as return values: null for graph ids, false for add and delete, and whatever was collected for
 * the list queries, with any caught exception handed to Show. The only thrown error is
 * QueryRelations rejecting a blank itemId before its try block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Tools;

namespace QUAVADOR.RALVANO.RequestData
{
    public class RelationRequest
    {
        /// <summary>
        /// Only delegates to GetCurrentId, so the two return the same result.
        /// </summary>
        public static string GetCurrentGraphId(string graphType)
        {
            return GetCurrentId(graphType);
        }

        /// <summary>
        /// Queries instances of graphType and returns the graph_id of the first Content entry when
        /// Count is above zero. Zero matches, an unsuccessful response or an exception all give
        /// null.
        /// </summary>
        private static string GetExistGraphId(string graphType)
        {
            string nRlt = null;
            try
            {
                var url = RALVANOConst.DataPlatformLocalHost + string.Format(
                    "data-platform-3/relation/graph_instance/query?secret={0}&projectId={1}",
                    RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);

                var jsonCri = new JObject();
                jsonCri.Add("graph_type", graphType);
                var json1 = new JObject();
                json1.Add("criteria", jsonCri);

                var json = json1.ToString();

                var client = new RestClient(url, HttpVerb.POST, json);
                var endpointresponse = client.PostRequest();
                // IsSuccessRequest gates parsing, so a failed response returns null without
                // reading any JSON.
                if (!endpointresponse.IsSuccessRequest()) return nRlt;
                var jResult = JObject.Parse(endpointresponse);
                var count = jResult["Count"].ToInt();
                if (count > 0)
                {
                    // Content is re-parsed from its string form, and only the first instance is
                    // used even when Count is larger.
                    var jarry = JArray.Parse(jResult["Content"].ToString());
                    JToken itItem = jarry.First();
                    var graphId = itItem.Value<string>("graph_id");
                    nRlt = graphId;
                }
            }
            catch (Exception e)
            {
                e.Show();
            }

            return nRlt;
        }

        /// <summary>
        /// Asks the platform to create a graph instance of graphType and returns the graph_id from
        /// the response, or null on an unsuccessful response or an exception.
        /// </summary>
        private static string CreateNewGraphId(string graphType)
        {
            string nRlt = null;
            try
            {
                var url = RALVANOConst.DataPlatformLocalHost + string.Format(
                    "data-platform-3/relation/graph_instance/create?secret={0}&projectId={1}",
                    RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);

                var jsonObj = new JObject();
                jsonObj.Add("graph_type", graphType);

                var json = jsonObj.ToString();

                var client = new RestClient(url, HttpVerb.POST, json);
                var endpointresponse = client.PostRequest();
                if (!endpointresponse.IsSuccessRequest()) return nRlt;
                var jextGraph = JObject.Parse(endpointresponse);
                // If graph_id is absent, the indexer yields null and ToString throws; the catch
                // then leaves the result null.
                nRlt = jextGraph["graph_id"].ToString();
            }
            catch (Exception e)
            {
                e.Show();
            }

            return nRlt;
        }


        /// <summary>
        /// Reads graph_id from the top level of the response, unlike GetExistGraphId, which reads
        /// it from the first element of Content. It returns null on failure in the same way.
        /// </summary>
        public static string GetCurrentId(string graphType)
        {
            string nRlt = null;
            try
            {
                var url = RALVANOConst.DataPlatformLocalHost + string.Format(
                    "data-platform-3/relation/graph_instance/get?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password,
                    RALVANOControl.ProjectCur.Id);

                var jsonObj = new JObject();
                jsonObj.Add("graph_type", graphType);

                var json = jsonObj.ToString();

                var client = new RestClient(url, HttpVerb.POST, json);
                var endpointresponse = client.PostRequest();
                if (!endpointresponse.IsSuccessRequest()) return nRlt;
                var jextGraph = JObject.Parse(endpointresponse);
                nRlt = jextGraph["graph_id"].ToString();
            }
            catch (Exception e)
            {
                e.Show();
            }

            return nRlt;
        }

        /// <summary>
        /// Builds the create body from the four fields and hands it to the JObject overload. A null
        /// graphId, fromId or toId returns false before any request is sent; relType is not
        /// checked.
        /// </summary>
        public static bool AddRelation(string graphId, string fromId, string toId, string relType)
        {
            try
            {
                if (graphId == null || fromId == null || toId == null) return false;
                var jsonObj = new JObject();
                jsonObj.Add("from_id", fromId);
                jsonObj.Add("to_id", toId);
                jsonObj.Add("graph_id", graphId);
                jsonObj.Add("rel_type", relType);

                var rlt = AddRelation(jsonObj);
                return rlt;
            }
            catch (Exception e)
            {
                e.Show();
            }

            // Reached only after an exception, which therefore reports failure.
            return false;
        }

        /// <summary>
        /// Posts the caller-built relation object unchanged and reports only whether
        /// IsSuccessRequest accepts the response; the response body itself is discarded.
        /// </summary>
        public static bool AddRelation(JObject jObject)
        {
            try
            {
                var url = RALVANOConst.DataPlatformLocalHost + string.Format(
                    "data-platform-3/relation/create?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password,
                    RALVANOControl.ProjectCur.Id);
                var json = jObject.ToString();

                var client = new RestClient(url, HttpVerb.POST, json);
                var endpointresponse = client.PostRequest();
                var rlt = endpointresponse.IsSuccessRequest();
                return rlt;
            }
            catch (Exception e)
            {
                e.Show();
            }

            // As above, an exception here returns false.
            return false;
        }

        /// <summary>
        /// 删除关系
        /// </summary>
        /// <param name="graphId"></param>
        /// <param name="fromId"></param>
        /// <param name="toId"></param>
        /// <param name="relType"></param>
        /// <returns></returns>
        public static bool DeleteRelation(string graphId, string fromId, string toId, string relType)
        {
            // At least one endpoint id is required. With both empty the call returns false without
            // a request, so graphId and relType alone never form a delete criteria.
            if (fromId.IsNullOrEmpty() && toId.IsNullOrEmpty()) return false;
            try
            {
                var jitem = new JObject();
                // Only non-empty fields enter the criteria. Omitting toId, for example, sends
                // from_id alone, plus graph_id and rel_type if those are given.
                if (fromId.IsNotNullEmpty()) jitem.Add("from_id", fromId);
                if (toId.IsNotNullEmpty()) jitem.Add("to_id", toId);
                if (graphId.IsNotNullEmpty()) jitem.Add("graph_id", graphId);
                if (relType.IsNotNullEmpty()) jitem.Add("rel_type", relType);
                var jObject = new JObject();
                jObject.Add("criteria", jitem);
                var rlt = DeleteRelation(jObject);
                return rlt;
            }
            catch (Exception e)
            {
                e.Show();
            }

            // An exception returns false, the same as in AddRelation.
            return false;
        }

        /// <summary>
        /// Sends the caller's object as the whole body; the string overload wraps its fields under
        /// criteria before calling this.
        /// </summary>
        public static bool DeleteRelation(JObject jObject)
        {
            try
            {
                var url = RALVANOConst.DataPlatformLocalHost + string.Format(
                    "data-platform-3/relation/delete?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password,
                    RALVANOControl.ProjectCur.Id);

                var json = jObject.ToString();
                var client = new RestClient(url, HttpVerb.POST, json);
                var endpointresponse = client.PostRequest();
                var rlt = endpointresponse.IsSuccessRequest();
                return rlt;
            }
            catch (Exception e)
            {
                e.Show();
            }

            return false;
        }


        /// <summary>
        /// Uses the same optional-field criteria as DeleteRelation but has no endpoint-id check, so
        /// with all four fields empty the criteria object is empty. Returns the raw response, or
        /// null only when an exception is caught.
        /// </summary>
        public static string QueryRelation(string graphId, string fromId, string toId, string relType)
        {
            try
            {
                var url = RALVANOConst.DataPlatformLocalHost + string.Format(
                    "data-platform-3/relation/query?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password,
                    RALVANOControl.ProjectCur.Id);
                var boItem = new JObject();
                if (fromId.IsNotNullEmpty()) boItem.Add("from_id", fromId);
                if (toId.IsNotNullEmpty()) boItem.Add("to_id", toId);
                if (graphId.IsNotNullEmpty()) boItem.Add("graph_id", graphId);
                if (relType.IsNotNullEmpty()) boItem.Add("rel_type", relType);
                var jsonObj = new JObject();
                jsonObj.Add("criteria", boItem);

                var json = jsonObj.ToString();

                var client = new RestClient(url, HttpVerb.POST, json);
                var endpointresponse = client.PostRequest();
                return endpointresponse;
            }
            catch (Exception e)
            {
                e.Show();
            }

            return null;
        }

        /// <summary>
        /// Fetches the global relation definitions by GET and is the only request here that sends
        /// no project Password or Id.
        /// </summary>
        public static string GetGlobalRelationDefination()
        {
            try
            {
                var url = RALVANOConst.DataPlatformLocalHost + "data-platform-3/dict/query/global_relation_defination";
                var client = new RestClient(url, HttpVerb.GET);
                var endpointresponse = client.PostRequest();
                return endpointresponse;
            }
            catch (Exception e)
            {
                e.Show();
            }

            return null;
        }


        /// <summary>
        /// Collects the ids on the other side of every relation touching itemId in graphId. One
        /// request carries two criteria, one matching itemId as from_id and one matching it as
        /// to_id. The response is read as Content groups, each holding its own Content list of
        /// relations.
        /// </summary>
        public static List<string> QueryRelations(string itemId, string graphId, string relType)
        {
            // A blank itemId throws ArgumentNullException here, outside the try, so unlike the
            // other failures it reaches the caller.
            if (string.IsNullOrWhiteSpace(itemId))
            {
                throw new ArgumentNullException(nameof(itemId));
            }

            var rlt = new List<string>();
            try
            {

                var url = RALVANOConst.DataPlatformLocalHost + string.Format(
                    "data-platform-3/relation/query?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password,
                    RALVANOControl.ProjectCur.Id);
                var jsonFromId = new JObject();
                jsonFromId.Add("from_id", itemId);
                jsonFromId.Add("graph_id", graphId);
                var jsonToId = new JObject();
                jsonToId.Add("to_id", itemId);
                jsonToId.Add("graph_id", graphId);

                // relType narrows both criteria only when it is non-blank; otherwise relations of
                // every type come back.
                if (!string.IsNullOrWhiteSpace(relType))
                {
                    jsonFromId.Add("rel_type", relType);
                    jsonToId.Add("rel_type", relType);
                }

                var jsonArray = new JArray();
                jsonArray.Add(jsonFromId);
                jsonArray.Add(jsonToId);

                var jsonObj = new JObject();
                jsonObj.Add("criterias", jsonArray);

                var json = jsonObj.ToString();

                var client = new RestClient(url, HttpVerb.POST, json);
                var endpointresponse = client.PostRequest();

                // IsRequestHasItem decides whether the response is parsed at all; when it does not
                // accept the response, the empty list is returned.
                if (endpointresponse.IsRequestHasItem())
                {
                    var jObject = JObject.Parse(endpointresponse);
                    foreach (JObject jsonGroup in jObject["Content"])
                    foreach (JObject jsonValue in jsonGroup["Content"])
                    {
                        // Picks the neighbour. For itemId A, a relation from A to B yields B, and
                        // one from C to A has to_id equal to A and so yields C. A self-relation
                        // from A to A yields nothing. Ids are not deduplicated, so a neighbour
                        // linked twice appears twice.
                        var toId = jsonValue.GetValueEx("to_id");
                        if (toId != itemId)
                        {
                            rlt.Add(toId);
                        }
                        else
                        {
                            var fromId = jsonValue.GetValueEx("from_id");
                            if (fromId != itemId)
                            {
                                rlt.Add(fromId);
                            }
                        }
                    }
                }

                return rlt;
            }
            catch (Exception e)
            {
                // After an exception the list holds whatever was added before it, which may be
                // only part of the relations.
                e.Show();
            }

            return rlt;
        }

        /// <summary>
        /// Returns every relation in graphId, optionally limited to relType, as pairs whose Item1
        /// is to_id and Item2 is from_id, the reverse of the from-to order used elsewhere.
        /// </summary>
        public static List<Tuple<string, string>> QueryRelations(string graphId, string relType)
        {
            var rlt = new List<Tuple<string, string>>();
            try
            {
                var url = RALVANOConst.DataPlatformLocalHost + string.Format(
                                "data-platform-3/relation/query?secret={0}&projectId={1}",
                                RALVANOControl.ProjectCur.Password,
                                RALVANOControl.ProjectCur.Id);
                var jsonGraphId = new JObject();
                jsonGraphId.Add("graph_id", graphId);
                if (!String.IsNullOrWhiteSpace(relType))
                {
                    jsonGraphId.Add("rel_type", relType);
                }

                var jsonArray = new JArray();
                jsonArray.Add(jsonGraphId);

                var jsonObj = new JObject();
                jsonObj.Add("criterias", jsonArray);

                var json = jsonObj.ToString();

                var client = new RestClient(url, HttpVerb.POST, json);
                var endpointresponse = client.PostRequest();

                // The response is parsed without a success check; a body that is not JSON throws
                // and is caught below, and the list comes back empty.
                var jDocument = JObject.Parse(endpointresponse);
                if (jDocument.IsContainKeyEx("Content"))
                {
                    var jContent = jDocument["Content"];
                    foreach (var itContent in jContent)
                    {
                        var itJObject = (JObject)itContent;
                        foreach (var rlItem in itJObject["Content"])
                        {
                            var itemJObject = (JObject)rlItem;
                            var toId = itemJObject.GetValueEx("to_id");
                            var fromId = itemJObject.GetValueEx("from_id");
                            // Relations missing either id are dropped rather than added with a
                            // blank side.
                            if (!string.IsNullOrWhiteSpace(toId) && !string.IsNullOrWhiteSpace(fromId))
                            {
                                rlt.Add(new Tuple<string, string>(toId, fromId));
                            }
                        }
                    }
                }

                return rlt;
            }
            catch (Exception e)
            {
                e.Show();
            }

            return rlt;
        }
    }
}
