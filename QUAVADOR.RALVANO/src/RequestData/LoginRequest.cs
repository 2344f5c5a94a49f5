/*
 * Handles phone-code login against GoodHandLocalHost and the setup after it: sending and verifying
 * a code, querying permissions, turning JSON into project and person models, and registering the
 * current project with ScanBuildingLocalHost. Request methods build a small JObject body, post it
 * and return either the raw response or a bool derived from it. GetProjects and GetManageInfo send
 * nothing themselves; they parse JSON handed in by the caller, and GetProjects calls
 * ModeFileConvert.GetProjectInfo for each project id. ScanBuildingCreateProject reads
 * RALVANOControl.ProjectCur and RALVANOControl.ManageInfo, so both must be set first.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using System.Collections.Generic;

namespace QUAVADOR.RALVANO.RequestData
{
    public class LoginRequest
    {
        /// <summary>
        /// 发送验证码
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        public static bool SendIdentifyingCode(string phoneNumber,ref string msg)
        {
            string url = RALVANOConst.GoodHandLocalHost + "business-os/project/person/sendCode";

            var requestBody = new JObject();
            requestBody.Add("phone", phoneNumber);

            var param = requestBody.ToString();
            RestClient client = new RestClient(url, HttpVerb.POST,param);

            var resstr = client.PostRequest();

            // msg is passed by ref so IsSuccessRequest2 can write a message back to the caller
            // along with the bool result.
            return resstr.IsSuccessRequest2(ref msg);
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <param name="identifyingCode"></param>
        /// <returns></returns>
        public static string Login(string phoneNumber, string identifyingCode)
        {
            string url = RALVANOConst.GoodHandLocalHost + "business-os/project/person/verifyCode";

            var requestBody = new JObject();
            requestBody.Add("phone", phoneNumber);
            requestBody.Add("code", identifyingCode);

            var param = requestBody.ToString();
            RestClient client = new RestClient(url, HttpVerb.POST, param);

            var resstr = client.PostRequest();
            return resstr;
        }

        /// <summary>
        /// 获取用户所有项目数据
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static List<MProject> GetProjects(string json)
        {
            List<MProject> mProjects = new List<MProject>();
            //获取项目Id
            JObject jsonObj = JObject.Parse(json);

            // Each element of the projects array is cast to JObject; a missing projects key makes
            // the indexer return null and the foreach throw.
            foreach(JObject val in jsonObj["projects"])
            {
                string projectId = val.GetValueEx("projectId");

                var projectInfo = ModeFileConvert.GetProjectInfo(projectId);
                // Ids for which GetProjectInfo returns null are skipped, so the list can be
                // shorter than the projects array, or empty.
                if (projectInfo != null)
                    mProjects.Add(projectInfo);
            }

            return mProjects;
        }

        public static ManageInfo GetManageInfo(string json)
        {
            ManageInfo manageInfo = new ManageInfo();
            JObject jsonObj = JObject.Parse(json);

            // The person object must exist, or the second indexer is applied to null and throws; a
            // missing phone, personId or name inside it leaves that property null.
            manageInfo.Phone_Num = (string)jsonObj["person"]["phone"];
            manageInfo.Person_Id = (string)jsonObj["person"]["personId"];
            manageInfo.Person_Name = (string)jsonObj["person"]["name"];

            return manageInfo;
        }

        /// <summary>
        /// 扫楼软件登录 注册项目
        /// </summary>
        /// <returns></returns>
        public static bool ScanBuildingCreateProject()
        {
            string url = RALVANOConst.ScanBuildingLocalHost + "service/project/create";

            var rawRequestBody = new JObject();
            rawRequestBody.Add("Password", RALVANOControl.ProjectCur.Password);
            rawRequestBody.Add("ProjLocalId", RALVANOControl.ProjectCur.LocalId);
            rawRequestBody.Add("ProjLocalName", RALVANOControl.ProjectCur.LocalName);
            rawRequestBody.Add("ProjName", RALVANOControl.ProjectCur.Name);

            // The project fields go in a nested Project object, while the project Id, the user's
            // Person_Id and the fixed Comming value "revit" sit at the top level.
            var requestBody = new JObject();
            requestBody.Add("Comming", "revit");
            requestBody.Add("ProjId", RALVANOControl.ProjectCur.Id);
            requestBody.Add("UserId", RALVANOControl.ManageInfo.Person_Id);
            requestBody.Add("Project", rawRequestBody);

            string param = requestBody.ToString();
            RestClient client = new RestClient(url, HttpVerb.POST, param);

            var resstr = client.PostRequest();
            // Only the bool from IsSuccessRequest is returned; the response text is discarded.
            return resstr.IsSuccessRequest();
        }

        /// <summary>
        /// 获取用户权限
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <param name="projectid"></param>
        /// <returns></returns>
        public static string QueryPermission(string phoneNumber,string projectid)
        {
            string url = RALVANOConst.GoodHandLocalHost + "business-os/project/person/query_permission";

            var requestBody = new JObject();
            requestBody.Add("phone", phoneNumber);
            requestBody.Add("projectId", projectid);

            string param = requestBody.ToString();
            RestClient client = new RestClient(url, HttpVerb.POST, param);

            var resstr = client.PostRequest();
            return resstr;
        }
    }
}
