/*
 * Holds a manager's phone number, person id and name as plain text properties.
 */
namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 管理人信息
    /// </summary>
    public class ManageInfo
    {
        public string Phone_Num { set; get; }

        public string Person_Id { set; get; }

        public string Person_Name { set; get; }
    }
}
