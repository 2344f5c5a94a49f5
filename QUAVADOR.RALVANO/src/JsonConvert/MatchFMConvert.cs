/*
 * Converts equipment FM records from the scan-building service into MEquipFM objects and sends FM
 * create, link, unlink and delete requests through MatchFMRequest. GetAllEquipFmFromScanBuilding
 * and GetFMInfoByFMId both parse the reply's FmList array and pass each element to GetMEquipFm.
 * GetMEquipFm maps the flat fields, falls back to a local floor-name lookup and reads the attached
 * pictures from Infos. The bulk loader drops items with CodeType 3 or -5 and sorts the rest by
 * floor sequence. The mutating calls return only whether the request succeeded.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.MEP;
using System;
using System.Collections.Generic;
using System.Linq;


namespace QUAVADOR.RALVANO.JsonConvert
{
    public class MatchFMConvert
    {

        /// <summary>
        /// 通过设备信息 创建设备FM
        /// </summary>
        /// <param name="equipment"></param>
        /// <returns></returns>
        public static string CreateFMById(MRevitEquipBase equipment)
        {
            // Returns an empty string, not null, when the request fails.
            var id = "";
            var responseJson = MatchFMRequest.CreateFMById(equipment);
            if (responseJson.IsSuccessRequest())
            {
                var jsonConvert = JObject.Parse(responseJson);
                id = (string)jsonConvert["FmId"];
            }
            return id;
        }


        /// <summary>
        /// 获取建筑下所有的FM翻模信息
        /// </summary>
        /// <param name="buildId"></param>
        /// <returns></returns>
        public static List<MEquipFM> GetAllEquipFmFromScanBuilding(string buildId)
        {
            List<MEquipFM> result = new List<MEquipFM>();

            Log4Net.Debug("开始读取扫楼数据");
            var responseJson = MatchFMRequest.GetAllEquipFmFromScanBuilding(buildId);
            // IsRequestHasItem guards the parse, so an empty reply returns an empty list without
            // touching FmList.
            if (!responseJson.IsRequestHasItem())
                return result;
            Log4Net.Debug("开始扫楼数据解析");
            var jObject = JObject.Parse(responseJson);
            foreach (JObject item in jObject["FmList"])
            {
                try
                {
                    MEquipFM mEquipFm = GetMEquipFm(item);
                    // GetMEquipFm returns null instead of throwing when an item cannot be mapped,
                    // so such items are skipped here.
                    if (mEquipFm == null)
                        continue;
                    if (mEquipFm.CodeType == 3 || mEquipFm.CodeType == -5)//去掉管道与阀门
                    {
                        continue;
                    }
                    result.Add(mEquipFm);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            Log4Net.Debug("扫楼数据排序");
            // The comparer compares b's floor sequence to a's, which gives descending order: an
            // item on a floor with sequence 5 sorts before one with sequence 2.
            result.Sort(new CommonComparer<MEquipFM>((MEquipFM a, MEquipFM b) => { return CommonTool.GetFloorSequenceByFloorId(b.FloorId).CompareTo(CommonTool.GetFloorSequenceByFloorId(a.FloorId)); }));
            Log4Net.Debug("扫楼数据整理完毕");
            return result;
        }

        /// <summary>
        /// 通过FMId获取FM信息
        /// </summary>
        /// <param name="fmId"></param>
        /// <returns></returns>
        public static MEquipFM GetFMInfoByFMId(string fmId)
        {
            if (fmId.IsNullOrEmpty())
                return null;
            var responseJson = MatchFMRequest.GetFMInfoFromScanBuilding(fmId);
            if (!responseJson.IsRequestHasItem())
                return null;
            var jObject = JObject.Parse(responseJson);
            // Only the first element of FmList is used, because the loop returns on its first
            // pass; that result may be null if mapping failed.
            foreach (JObject item in jObject["FmList"])
            {
                try
                {
                    MEquipFM mEquipFm = GetMEquipFm(item);
                    return mEquipFm;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            return null;
        }

        /// <summary>
        /// Json转换
        /// </summary>
        /// <param name="fmItem"></param>
        /// <returns></returns>
        private static MEquipFM GetMEquipFm(JObject fmItem)
        {
            string distantImageStr = "带二维码的设备远景照片";
            MEquipFM mEquipFm;
            try
            {
                mEquipFm = new MEquipFM();
                mEquipFm.FamilyCode = fmItem.GetValueEx("Family");
                mEquipFm.FamilyName = fmItem.GetValueEx("FamilyName");
                mEquipFm.Id = fmItem.GetValueEx("FmId");
                mEquipFm.Name = fmItem.GetValueEx("FmName");
                mEquipFm.EquipmentId = fmItem.GetValueEx("EquipmentId");
                mEquipFm.FloorId = fmItem.GetValueEx("FloorId");
                // An empty FloorName in the reply is replaced by the name that DalProjectTree
                // finds for FloorId.
                mEquipFm.FloorName = fmItem.GetValueEx("FloorName").IsNotNullEmpty() ? fmItem.GetValueEx("FloorName") : DalProjectTree.GetFloorNameByFloorId(mEquipFm.FloorId);
                mEquipFm.PointId = fmItem.GetValueEx("PointId");
                mEquipFm.PointName = fmItem.GetValueEx("PointName");
                mEquipFm.PointFloorId = fmItem.GetValueEx("PointFloorId");
                mEquipFm.CodeType = fmItem.GetValueEx("CodeType").ToInt();
                mEquipFm.Note = fmItem.GetValueEx("Note");
                mEquipFm.SpaceId = fmItem.GetValueEx("SpaceId");
                mEquipFm.X = fmItem.GetValueEx("X").ToDouble();
                mEquipFm.Y = fmItem.GetValueEx("Y").ToDouble();
                if (fmItem.IsContainKeyEx("Infos"))
                {
                    var JInfos = (JObject)fmItem["Infos"];
                    if (JInfos.IsContainKeyEx("Pic"))
                    {
                        foreach (JObject jPic in JInfos["Pic"])
                        {
                            mEquipFm.ImageList.Add(new MServiceAttachment(jPic.GetValueEx("key"), jPic.GetValueEx("name"), jPic.GetValueEx("type").ConvertToServiceImageType()));
                        }
                        // Prefers the picture whose ImageName equals distantImageStr and otherwise
                        // takes the first picture; with no pictures, DistantImage becomes null.
                        mEquipFm.DistantImage = mEquipFm.ImageList.FirstOrDefault(t => t.ImageName == distantImageStr) ?? mEquipFm.ImageList.FirstOrDefault();
                    }
                    // The raw Infos text is stored in FMJson and then passed to SetPropertyValue
                    // to fill the model's own properties.
                    mEquipFm.FMJson = JInfos.ToString();
                    mEquipFm.SetPropertyValue(mEquipFm.FMJson);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Any mapping error discards the partly filled object, so callers get null instead
                // of a half-populated record.
                mEquipFm = null;
            }
            return mEquipFm;
        }

        /// <summary>
        /// 创建FM与设备关系
        /// </summary>
        /// <param name="equip"></param>
        /// <param name="equipFm"></param>
        /// <returns></returns>
        public static bool CreateRelationFMWithId(MRevitEquipBase equip, MEquipFM equipFm)
        {
            // Null arguments return false without sending a request.
            if (equip == null || equipFm == null)
                return false;
            var responseJson = MatchFMRequest.CreateRelationFMWithId(equip, equipFm);
            return responseJson.IsSuccessRequest();
        }
        /// <summary>
        /// 删除FM与设备关系
        /// </summary>
        public static bool DeleteEquipFM(string fmId)
        {
            var responseJson = MatchFMRequest.DeleteEquipFM(fmId);
            return responseJson.IsSuccessRequest();
        }

        /// <summary>
        /// 设置该点未关联
        /// </summary>
        /// <param name="fmid"></param>
        /// <returns></returns>
        public static bool DisConEquipFm(string fmid)
        {
            // Clears the link by sending an update for the FM id through UpdateEquipFm, not a
            // delete.
            var responseJson = MatchFMRequest.UpdateEquipFm(fmid);
            return responseJson.IsSuccessRequest();
        }
    }
}
