/*
 * Reads an update-instruction XML document into separate lists for directory creation, removal,
 * download, message, command and zip-extraction steps, and records every top-level element name in
 * document order. It then replays the steps in that same order. parse must run first, because it
 * builds the lists that checkDownload and execute read. execute walks the recorded names and keeps
 * one cursor per kind, so the n-th "Download" name uses the n-th DWN entry. Log, message and
 * progress events go out through the base class hooks. A failing command or extraction throws
 * instead of returning false.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RenveVel
{
    internal class TDU_XMLParser : AXMLParser
    {
        /// <summary>
        /// Directory paths from Mkdir elements, in document order; execute indexes into it by how
        /// many Mkdir names it has already passed.
        /// </summary>
        private List<string> MKDir;

        /// <summary>
        /// One pair per Remove element: slot 0 comes from the configured attribute and is matched
        /// by removeFile against "Directory" or "File"; slot 1 is the trimmed inner text path.
        /// </summary>
        private List<string[]> RM;

        /// <summary>
        /// Download pairs: [0] is the URL child and [1] is the Localisation child; a child that is
        /// absent leaves its slot null.
        /// </summary>
        private List<string[]> DWN;

        /// <summary>
        /// Execute pairs: [0] comes from the attribute and is compared with "Wait" to decide
        /// whether to capture stderr and wait; [1] is the command line handed to cmd.
        /// </summary>
        private List<string[]> EXE;

        /// <summary>
        /// Message texts, each already ending in CRLF.
        /// </summary>
        private List<string> MSG;

        /// <summary>
        /// Name of every top-level element in document order, including Script and Close, which
        /// carry no data; execute replays only from this list, so it alone fixes the sequence.
        /// </summary>
        private List<string> ordre;

        /// <summary>
        /// Extract pairs: [0] is the zip file (Input) and [1] is the destination folder (Output);
        /// extractFile resolves relative paths against the executable's folder.
        /// </summary>
        private List<string[]> EXT;

        private int nb_MKDir;

        private int nb_RM;

        private int nb_DWN;

        private int nb_EXE;

        private int nb_EXT;

        public TDU_XMLParser(string pnom, string ppath, string pext) : base(pnom, ppath, pext)
        { }

        /// <summary>
        /// Builds fresh lists on each call, so parsing twice does not pile up entries. An unknown
        /// tag, or an unexpected child under Download or Extract, logs an error and returns false
        /// at once, keeping the entries parsed before the bad element.
        /// </summary>
        public override bool parse()
        {
            MKDir = new List<string>();
            RM = new List<string[]>();
            DWN = new List<string[]>();
            EXE = new List<string[]>();
            MSG = new List<string>();
            EXT = new List<string[]>();
            ordre = new List<string>();

            foreach (System.Xml.XmlNode node in nodes)
            {
                // The name is recorded before validation, so a failed parse leaves the offending
                // name as the last entry of ordre.
                ordre.Add(node.Name);

                switch (node.Name)
                {
                    case "Mkdir":
                        MKDir.Add(node.InnerText.Trim());
                        break;

                    case "Remove":
                        string[] tabS = new string[2];
                        for (int i = 0; i < CONSTANTES.RM_NB_ATTR; i++)
                        {
                            // Attributes are looked up by the configured names; when one is absent
                            // the indexer yields null and .Value throws, rather than parse
                            // returning false.
                            tabS[i] = node.Attributes[CONSTANTES.RM_ATTR[i]].Value;
                        }

                        // Written after the attribute loop, so the inner text is what slot 1
                        // finally holds.
                        tabS[1] = node.InnerText.Trim();
                        RM.Add(tabS);
                        break;

                    case "Download":
                        string[] tabS2 = new string[2];

                        // Récupération des arguments de Download : URL et Localisation
                        foreach (System.Xml.XmlNode childNode in node.ChildNodes)
                        {
                            // Children are matched by name only, so their order is free and a
                            // repeated URL or Localisation overwrites the earlier one; any other
                            // child node, an XML comment (#comment) included, fails the whole
                            // parse.
                            switch (childNode.Name)
                            {
                                case "URL":
                                    tabS2[0] = childNode.InnerText.Trim();
                                    break;

                                case "Localisation":
                                    tabS2[1] = childNode.InnerText.Trim();
                                    break;

                                default:
                                    OnLogChanged(new ModelEventArgs("Erreur dans le Fichier de mise à jour \r\n \r\n", "", "", false, false, false, true));
                                    return false;
                            }
                        }
                        DWN.Add(tabS2);
                        break;

                    case "Message":
                        // The CRLF added here is in addition to the blank lines that execute puts
                        // around each message when it displays it.
                        MSG.Add(node.InnerText.Trim() + "\r\n");
                        break;

                    case "Execute":
                        string[] tabS3 = new string[2];
                        for (int i = 0; i < CONSTANTES.EXE_NB_ATTR; i++)
                        {
                            tabS3[i] = node.Attributes[CONSTANTES.EXE_ATTR[i]].Value;
                        }

                        // As with Remove, the inner text command replaces whatever the attribute
                        // loop put in slot 1.
                        tabS3[1] = node.InnerText.Trim();
                        EXE.Add(tabS3);
                        break;

                    case "Extract":
                        string[] tabS4 = new string[2];

                        // Récupération des arguments de Extract : Fichier à extraire et sortie
                        foreach (System.Xml.XmlNode childNode in node.ChildNodes)
                        {
                            switch (childNode.Name)
                            {
                                case "Input":
                                    tabS4[0] = childNode.InnerText.Trim();
                                    break;

                                case "Output":
                                    tabS4[1] = childNode.InnerText.Trim();
                                    break;

                                default:
                                    OnLogChanged(new ModelEventArgs("Erreur dans le Fichier de mise à jour \r\n \r\n", "", "", false, false, false, true));
                                    return false;
                            }
                        }
                        EXT.Add(tabS4);
                        break;

                    // Script and Close store no data; only their place in ordre matters, and Close
                    // produces the end-of-update messages during execute.
                    case "Script":
                        break;

                    case "Close":
                        break;

                    // Any tag not listed above stops parsing with an error.
                    default:
                        OnLogChanged(new ModelEventArgs("Erreur dans le Fichier TDU : Balise inconnue\r\n \r\n", "", "", false, false, false, true));
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the non-short-circuit &amp;, so every URL is still probed after one fails; an empty
        /// download list gives true.
        /// </summary>
        public bool checkDownload()
        {
            bool result = true;
            for (int i = 0; i < DWN.Count; i++)
            {
                result = result & URLExists(DWN[i][0]);
            }
            return result;
        }

        /// <summary>
        /// Replays ordre, with one counter per kind, so the k-th occurrence of a name takes the
        /// k-th entry of its list; this lines up because parse appended both in the same order.
        /// Main progress after each step is (i+1)*100/ordre.Count in integer division: for example,
        /// step 2 of 3 reports 66. It needs a prior parse, since ordre is null until then.
        /// </summary>
        public override bool execute()
        {
            OnMessageChanged(new ModelEventArgs("Mise à jour en cours.... Cela peut prendre plusieurs minutes\r\n"));
            int mkdirDone = 0;
            int removeFileDone = 0;
            int downloadDone = 0;
            int messageDone = 0;
            int execDone = 0;
            int extractDone = 0;
            for (int i = 0; i < ordre.Count; i++)
            {
                switch (ordre[i])
                {
                    case "Mkdir":
                        mkdir(mkdirDone);
                        mkdirDone++;
                        break;

                    case "Remove":
                        removeFile(removeFileDone);
                        removeFileDone++;
                        break;

                    case "Download":
                        download(DWN[downloadDone][0], DWN[downloadDone][1]);
                        downloadDone++;
                        break;

                    case "Message":
                        OnMessageChanged(new ModelEventArgs("\r\n" + MSG[messageDone] + "\r\n"));
                        messageDone++;
                        break;

                    case "Execute":
                        execCommand(execDone);
                        execDone++;
                        // Secondary progress counts Execute steps only: with 4 entries, the second
                        // reports 2*100/4 = 50. EXE.Count is at least execDone here, so the
                        // division never hits zero.
                        OnProgressChanged(this, new ProgressBarEventArgs(execDone * 100 / EXE.Count));
                        break;

                    case "Extract":
                        extractCommand(extractDone);
                        extractDone++;
                        break;

                    case "Close":
                        OnMessageChanged(new ModelEventArgs("\r\n\r\n Fin de la Mise à jour \r\n \r\n"));
                        // Close only announces the end; the loop keeps going, so elements after it
                        // still run.
                        OnLogChanged(new ModelEventArgs("\r\n\r\n Fin de la Mise à jour \r\n \r\n"));
                        break;

                    case "Script":
                        break;

                    // Reached when replaying after a failed parse, whose unknown name was recorded
                    // last; the earlier steps will already have run by then.
                    default:
                        OnLogChanged(new ModelEventArgs("Erreur dans le Fichier de mise à jour \r\n \r\n"));
                        return false;
                }
                OnMainProgressChanged(this, new ProgressBarEventArgs((i + 1) * 100 / ordre.Count));
            }
            return true;
        }

        /// <summary>
        /// Downloads every pair in list order, independent of ordre, and returns true whatever
        /// happens.
        /// </summary>
        private bool download()
        {
            OnLogChanged(new ModelEventArgs("Downloading....\r\n"));
            for (int i = 0; i < DWN.Count; i++)
            {
                download(DWN[i][0], DWN[i][1]);
            }
            OnLogChanged(new ModelEventArgs("Download complete \r\n"));
            return true;
        }

        /// <summary>
        /// Creates the directory only when it is absent (CreateDirectory also builds missing
        /// parents). The result is whether the directory exists afterwards, so one that already
        /// existed counts as success; execute does not look at it.
        /// </summary>
        private bool mkdir(int i)
        {
            OnLogChanged(new ModelEventArgs("Creation du dossier;  " + MKDir[i] + "\r\n"));

            if (!Directory.Exists(MKDir[i]))
                Directory.CreateDirectory(MKDir[i]);

            return Directory.Exists(MKDir[i]);
        }

        /// <summary>
        /// &amp;= evaluates each call, so every directory is attempted even after one fails.
        /// </summary>
        private bool mkdir()
        {
            bool result = true;
            for (int i = 0; i < MKDir.Count; i++)
            {
                result &= mkdir(i);
            }
            return result;
        }

        /// <summary>
        /// Runs the text through "cmd /c" with no window. With "Wait", stderr is captured, read to
        /// the end, and then the process is awaited up to the configured timeout; any stderr text
        /// counts as failure, whatever the exit code. Otherwise the process is started and left
        /// running. A failure logs the command, the message and the full exception, then throws a
        /// generic exception that aborts execute.
        /// </summary>
        private bool execCommand(int i)
        {
            string error = "";
            OnLogChanged(new ModelEventArgs("Execution de la commande:  " + EXE[i][1] + "\r\n"));
            try
            {
                ProcessStartInfo procStartInfo = new ProcessStartInfo("cmd", "/c" + EXE[i][1])
                {
                    RedirectStandardError = EXE[i][0] == "Wait",
                    UseShellExecute = false,
                    CreateNoWindow = true,
                };
                Process proc = Process.Start(procStartInfo);

                //  On lit la sortie d'erreur de l'éxecution pour mieux gérer les erreurs
                if (EXE[i][0] == "Wait")
                {
                    // Reading stderr to the end before WaitForExit keeps the child from blocking
                    // on a full pipe buffer.
                    error = proc.StandardError.ReadToEnd();
                    proc.WaitForExit(CONSTANTES.TIMEOUT_EXE);
                }
                // Disposing releases only this Process object's handle; a process that was not
                // waited on keeps running.
                proc.Dispose();

                // On souleve une exception si la commande renvoie une erreur
                if (error != "")
                    throw new Exception(error);

                OnLogChanged(new ModelEventArgs("Commande: " + EXE[i][1] + " executée avec succes\r\n"));
                return true;
            }
            catch (Exception ex)
            {
                OnLogChanged(new ModelEventArgs("Erreur execution de commande: " + EXE[i][1] + ": \r\n", "", "", false, false, false, true));
                OnLogChanged(new ModelEventArgs("Erreur :" + ex.Message + " \r\n", "", "", false, false, false, true));
                OnLogChanged(new ModelEventArgs(ex.ToString() + "\r\n", "", "", false, false, false, true));
                throw new Exception("Erreur lors de l'execution de la commande\r\n Veuillez contacter le support de TALNOREX.");
            }
        }

        /// <summary>
        /// A relative path is joined to the executable's folder with a backslash, e.g. "pkg.zip"
        /// beside an executable in folder X becomes X\pkg.zip.
        /// </summary>
        private static void extractFile(string zipFileName, string path)
        {
            if (!Path.IsPathRooted(path))
                path = Path.GetDirectoryName(Application.ExecutablePath) + "\\" + path;

            string adress;
            if (Path.IsPathRooted(zipFileName))
                adress = zipFileName;
            else
                adress = Path.GetDirectoryName(Application.ExecutablePath) + "\\" + zipFileName;

            // Files already in the target are overwritten without a prompt; using disposes the
            // archive even when extraction throws.
            using (ZipFile zip = ZipFile.Read(adress))
            {
                zip.ExtractAll(path, ExtractExistingFileAction.OverwriteSilently);
            }
        }

        /// <summary>
        /// Returns true on success and never returns false: a failure logs three lines and throws a
        /// generic exception that stops execute.
        /// </summary>
        private bool extractCommand(int i)
        {
            OnLogChanged(new ModelEventArgs("Extraction du fichier :" + EXT[i][0] + "\r\n"));
            try
            {
                extractFile(EXT[i][0], EXT[i][1]);
                return true;
            }
            catch (Exception ex)
            {
                OnLogChanged(new ModelEventArgs("Erreur Extraction du fichier: " + EXT[i][0] + ": \r\n", "", "", false, false, false, true));
                OnLogChanged(new ModelEventArgs("Erreur :" + ex.Message + " \r\n", "", "", false, false, false, true));
                OnLogChanged(new ModelEventArgs(ex.ToString() + "\r\n", "", "", false, false, false, true));
                throw new Exception("Erreur lors de l' extraction du fichier\r\n Veuillez contacter le support de TALNOREX.");
            }
        }

        /// <summary>
        /// Because execCommand(i) throws on failure, this loop ends at the first failing command
        /// instead of collecting a false result.
        /// </summary>
        private bool execCommand()
        {
            bool result = true;
            for (int i = 0; i < EXE.Count; i++)
            {
                result &= execCommand(i);
            }
            return result;
        }

        /// <summary>
        /// For "Directory", deletes the top-level files and then each subdirectory recursively,
        /// keeping the directory itself; success means it ends up empty, and a missing directory
        /// makes GetFiles throw. For "File", deletes only if present, so a missing file counts as
        /// success. Any other kind logs an error and returns false.
        /// </summary>
        private bool removeFile(int i)
        {
            OnLogChanged(new ModelEventArgs("Suppression de:  " + RM[i][1] + "\r\n"));

            switch (RM[i][0])
            {
                case "Directory":
                    DirectoryInfo dir = new DirectoryInfo(RM[i][1]);
                    FileInfo[] files = dir.GetFiles();
                    for (int j = 0; j < files.Length; j++)
                    {
                        files[j].Delete();
                    }

                    DirectoryInfo[] directories = dir.GetDirectories();
                    for (int j = 0; j < directories.Length; j++)
                    {
                        directories[j].Delete(true);
                    }
                    // Any stops at the first remaining entry found by the lazy enumeration.
                    return !dir.EnumerateFileSystemInfos().Any();

                case "File":
                    if (File.Exists(RM[i][1]))
                        File.Delete(RM[i][1]);
                    return !File.Exists(RM[i][1]);

                default:
                    OnLogChanged(new ModelEventArgs("Erreur fichier de configuration \r\n \r\n", "", "", false, false, false, true));
                    return false;
            }
        }

        private bool removeFile()
        {
            bool result = true;
            for (int i = 0; i < RM.Count; i++)
            {
                result &= removeFile(i);
            }
            return result;
        }

        /// <summary>
        /// The getters return the stored strings and arrays themselves, not copies; an index out of
        /// range throws ArgumentOutOfRangeException.
        /// </summary>
        public string getMKDir(int i)
        {
            return MKDir[i];
        }

        public string[] getRM(int i)
        {
            return RM[i];
        }

        public string[] getDWN(int i)
        {
            return DWN[i];
        }

        public string[] getEXE(int i)
        {
            return EXE[i];
        }

        public string getMSG(int i)
        {
            return MSG[i];
        }

        /// <summary>
        /// Adds the main progress bar subscription on top of the base wiring; attaching the same
        /// observer twice delivers each main-progress event twice.
        /// </summary>
        public override void attachParser(IModelObserver observer)
        {
            base.attachParser(observer);
            mainProgressBar += observer.obsMainProgressBar;
        }

        /// <summary>
        /// After base cleanup, empties and drops the MKDir, RM, DWN, EXE and MSG lists; the null
        /// checks make it harmless when parse never ran, but the getters fail afterwards.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (MKDir != null)
            {
                while (MKDir.Any())
                {
                    MKDir.RemoveAt(0);
                }
            }

            if (RM != null)
            {
                while (RM.Any())
                {
                    RM.RemoveAt(0);
                }
            }

            if (DWN != null)
            {
                while (DWN.Any())
                {
                    DWN.RemoveAt(0);
                }
            }

            if (EXE != null)
            {
                while (EXE.Any())
                {
                    EXE.RemoveAt(0);
                }
            }

            if (MSG != null)
            {
                while (MSG.Any())
                {
                    MSG.RemoveAt(0);
                }
            }

            MKDir = null;
            RM = null;
            DWN = null;
            EXE = null;
            MSG = null;
        }
    }
}
