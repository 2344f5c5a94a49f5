/*
 * DataErrorInfo implements IDataErrorInfo by sending each column lookup to the virtual
 * GetErrorFor. An empty string means no error. Person overrides it to require a Name.
 */
namespace WelraTec.Wpf
{
    public class DataErrorInfo : System.ComponentModel.IDataErrorInfo
    {
        private string _error;
        public string this[string columnName]
        {
            get { return GetErrorFor(columnName); }
        }

        public string Error
        {
            get { return _error; }
            set { _error = value; }
        }

        public virtual string GetErrorFor(string columnName)
        {
            return string.Empty;
        }
    }
    public class Person : DataErrorInfo
    {
        public string Name { get; set; }

        public override string GetErrorFor(string columnName)
        {
            // Only the "Name" column is validated here, and it fails when Name is null or empty.
            // Every other column falls back to the base result.
            if (columnName == "Name")
                if (string.IsNullOrEmpty(Name))
                    return "Name 不能为空";
            return base.GetErrorFor(columnName);
        }
    }
    
}
