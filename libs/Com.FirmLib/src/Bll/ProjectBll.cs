using System.Collections.Generic;
using Com.FirmLib.Entity;

namespace Com.FirmLib.Bll
{
    public class ProjectBll
    {
        /// <summary>
        /// Takes the project into the vendor library's project list (by its record on the data
        /// platform).
        /// </summary>
        public void ProjectSync(string projectId)
        {
            VenderBll.Dao.Post("venders-dp/project/sync", new ProjectItem { ProjectId = projectId });
        }

        public List<ProjectItem> GetItems()
        {
            return VenderBll.Dao.Query<ProjectItem>("venders-dp/project");
        }
    }
}
