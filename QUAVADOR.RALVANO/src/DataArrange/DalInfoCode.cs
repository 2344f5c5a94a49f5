/*
 * Maps component codes to input-type names through ComponentCodeToInputType.xml in the data
 * dictionary folder. Init writes a fixed six-entry list, Read loads it back, and GetInputType
 * looks up one code in that list.
 */
using System.Collections.Generic;
using System.Linq;
using QUAVADOR.RALVANO.Model;
using System.Xml.Serialization;
using QUAVADOR.DotNetUtils.Serializer;
using QUAVADOR.RALVANO.Common;
using ArxOne.MrAdvice.Advice;
using ArxOne.MrAdvice;


namespace QUAVADOR.RALVANO.DataArrange
{
    class DalInfoCode
    {
        //生成文件
        public static void Init()
        {
            var list = new List<ComponentCodeToInputType>();
            list.Add(new ComponentCodeToInputType() { ComponentCode = "A1", InputType = "TextBox_Double_A1" });
            list.Add(new ComponentCodeToInputType() { ComponentCode = "A2", InputType = "Textbox_DoubleUnit_A2" });
            list.Add(new ComponentCodeToInputType() { ComponentCode = "B1", InputType = "TextBox_String_B1" });
            list.Add(new ComponentCodeToInputType() { ComponentCode = "C5", InputType = "DataTime_Date_C5" });
            list.Add(new ComponentCodeToInputType() { ComponentCode = "D1", InputType = "Enum_D1" });
            // D2 shares D1's input type.
            list.Add(new ComponentCodeToInputType() { ComponentCode = "D2", InputType = "Enum_D1" });
            var dir = RALVANOConst.RALVANODataDictionaryPath;
            var xmlName = $"ComponentCodeToInputType.xml";
            dir.SerializeAndSave(xmlName, list);
        }

        /// <summary>
        /// MrAdvice weaves the CacheAspect advice around each call to Read.
        /// </summary>
        [CacheAspect]
        public static List<ComponentCodeToInputType> Read()
        {
            var dir = RALVANOConst.RALVANODataDictionaryPath;
            var xmlName = $"ComponentCodeToInputType.xml";
            return dir.DeserializeList<ComponentCodeToInputType>(xmlName);
        }


        public static string GetInputType(string componentCode)
        {

            var list = Read();
            // The first entry with that code wins, and an unknown code returns null.
            var type = list.FirstOrDefault(t => t.ComponentCode == componentCode);
            return type?.InputType;
        }
    }
}
