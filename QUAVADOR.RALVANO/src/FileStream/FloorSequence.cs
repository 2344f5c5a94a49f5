/*
 * Serializable holders for the floor order of a building: a building id plus a list of items, each
 * pairing a sequence number with a Revit file name. The list stays null until it is assigned.
 */
using System;
using System.Collections.Generic;

namespace QUAVADOR.RALVANO.FileStream
{
    [Serializable]
    public class FloorSequence
    {
        private string m_BuildingId;
        private List<FloorSequenceItem> m_FloorSequenceItems;

        public string BuildingId
        {
            get { return m_BuildingId; }
            set { m_BuildingId = value; }
        }

        public List<FloorSequenceItem> FloorSequenceItems
        {
            get { return m_FloorSequenceItems; }
            set { m_FloorSequenceItems = value; }
        }
    }

    [Serializable]
    public class FloorSequenceItem
    {
        private int m_SequenceId;

        public int SequenceId
        {
            get { return m_SequenceId; }
            set { m_SequenceId = value; }
        }
        private string m_RevitFileName;

        public string RevitFileName
        {
            get { return m_RevitFileName; }
            set { m_RevitFileName = value; }
        }
    }
}
