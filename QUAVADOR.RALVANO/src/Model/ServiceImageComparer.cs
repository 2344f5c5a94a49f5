/*
 * Orders attachments by a rank: file attachments rank 8, others take the ServiceImageNameType
 * value their name parses to, or 7 when it does not parse.
 */
namespace QUAVADOR.RALVANO.Model
{
    using System;
    using System.Collections.Generic;

    class ServiceImageComparer : IComparer<MServiceAttachment>
    {
        public int Compare(MServiceAttachment x, MServiceAttachment y)
        {
            int xEnumInt = GetEnumInt(x);
            int yEnumInt = GetEnumInt(y);
            return xEnumInt.CompareTo(yEnumInt);
        }

        private int GetEnumInt(MServiceAttachment x)
        {
            if (x.ImageType == ServiceImageType.file) return 8;

            int num = 7;
            ServiceImageNameType value;
            // Enum.TryParse also accepts numeric text, so a name of "3" ranks 3.
            if (Enum.TryParse(x.ImageName, out value))
            {
                num = (int)value;
            }
            return num;  
        }
    }
}
