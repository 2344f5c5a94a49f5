// Stand-in for QUAVADOR.GplotManage.exe, the company's separate program that computes the system
// topologies and uploads the related equipment; it is not served. The add-in loads it from its own
// folder and calls ComputerRelations, which here computes nothing: it writes one line per graph
// type it was asked for through the program's log.
using System.Collections.Generic;
using QUAVADOR.DotNetUtils.Logger;

namespace QUAVADOR.GplotManage
{
    public static class RelationDataManager
    {
        public static void ComputerRelations(List<string> graphTypes, bool flag)
        {
            foreach (var graphType in graphTypes)
                Log4Net.Info($"ComputerRelations {graphType}");
        }

        static void Main(string[] args)
        {
        }
    }
}
