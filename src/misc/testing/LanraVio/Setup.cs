/*
 * Holds the program's settings as public static fields that any code can read or overwrite; most
 * start empty or zero. readlogpath replaces only the logs folder, taking it from the application
 * config and keeping the default when nothing usable is configured.
 */
using System;
using System.Configuration;

namespace LanraVio
{
    // the program's settings, shared by the form, Synch and the error log
    public static class Setup
    {
        public static int debug = 0;
        public static string debugfile = "debug.log";
        /// <summary>
        /// Default folder, used until readlogpath finds a configured value.
        /// </summary>
        public static string logspath = "C:\\gpslog";
        public static string appname = "";
        public static string NetworkID = "";
        public static string netpath = "";
        public static string netlogfile = "";

        public static string Rnetpath1 = "";
        public static string Rnetpath2 = "";
        public static string Rnetpath3 = "";
        public static string Rnetpath4 = "";
        public static string Rnetpath5 = "";
        public static string Rnetpath6 = "";
        public static int Snetpath1;
        public static int Snetpath2;
        public static int Snetpath3;
        public static int Snetpath4;
        public static int Snetpath5;
        public static int Snetpath6;
        public static int NetInterval;

        // logs folder from the config file, appSettings key logspath
        public static void readlogpath()
        {
            // AppSettings yields null for a missing key, so a missing or blank entry leaves
            // logspath at its default.
            string path = ConfigurationManager.AppSettings["logspath"];
            if (!String.IsNullOrEmpty(path))
                logspath = path;
        }
    }
}
