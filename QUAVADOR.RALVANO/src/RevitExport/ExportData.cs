/*
 * Groups wrapped Revit elements for export: an All list plus one list each for walls, spaces,
 * columns, virtual walls and equipment. The constructor creates every list empty, so callers can
 * add to them at once, and nothing here keeps All in step with the category lists.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QUAVADOR.RALVANO.RevitExport
{
    public class ExportData
    {
        public ExportData()
        {
            All = new List<RevitElementWrapper>();
            Walls = new List<RevitElementWrapper>();
            Spaces = new List<RevitElementWrapper>();
            Columns = new List<RevitElementWrapper>();
            VirtualWalls = new List<RevitElementWrapper>();
            Equipments = new List<RevitElementWrapper>();
        }
        
        public List<RevitElementWrapper> All { get; set; }
         
        public List<RevitElementWrapper> Walls { get; set; }
     
        public List<RevitElementWrapper> Spaces { get; set; }
       
        public List<RevitElementWrapper> Columns { get; set; }
         
        public List<RevitElementWrapper> VirtualWalls { get; set; }
         
        public List<RevitElementWrapper> Equipments { get; set; }
    }
}
