/*
 * Shared constants: time limits in milliseconds, the minimum download rate, the default workspace
 * path, and the element and attribute names matched against the XML files.
 */
using System;

namespace RenveVel
{
    public static class CONSTANTES
    {
        public const int TIMEOUT_EXE = 60000;
        /// <summary>
        /// Used in milliseconds as the stall limit in download, as the wait limit in waitFile, and
        /// as the fixed part of the download budget.
        /// </summary>
        public const int TIMEOUT = 10000;
        /// <summary>
        /// Bytes per millisecond: download divides the content length by this to get the time
        /// allowed for the data itself.
        /// </summary>
        public const int MIN_SPEED = 50;
        public const string DEFAULT_MSG = "Bienvenue dans l'assistant de mise à jour de TALNOREX \r\n";
        /// <summary>
        /// Default workSpace for LoadXml and starting value of CFG_XMLParser's workspace.
        /// </summary>
        public const string DEFAULT_PATH = "C:\\local\\";

        public const string TEMP_FILE = "tempFile.tmp";
        public const string ZIPEXT = ".zip";

        //XML balises
        public const string CFG = "Config";
        public const string SCRIPT = "Script";
        public const string ADRESSE = "Adresse";
        public const string VERSION = "Version";
        public const string TITRE = "Titre";
        public const string TEMP = "Temp";
        public const string ANNEE = "Annee";
        public const string CMV = "MaJ";
        public const string DESCRIPTION = "Description";
        public const string TDU = "TDU";
        public const string CIBLEMAJ = "CibleMaJ";
        public const string MSG = "Message";

        //cmv
        public const string DWN = "Download";
        public const string RM = "Remove";
        public const string MKDIR = "Mkdir";
        public const string CLOSE = "Close";
        public const string EXE = "Execute";
        public const string EXT = "Extract";
        public const string LOCALISATION = "Localisation";
        public const string URL = "URL";

        public const string IN = "Input";
        public const string OUT = "Output";
        public const int RM_NB_ATTR = 1;
        public static readonly string[] RM_ATTR = new string[] { "Type" };
        public const string FLAG_REC = "All";
        public const string FLAG_FILE = "File";
        public const string FLAG_DIR = "Directory";
        public const int EXE_NB_ATTR = 1;




        public static readonly string[] EXE_ATTR = new string[] { "Type" };
        public const string FLAG_WAIT = "Wait";
        public const string FLAG_NOWAIT = "None";




        //default path
        public const string PATH = "C:\\\\local\\\\";


    }
}
