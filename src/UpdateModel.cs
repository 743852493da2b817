/*
 * Drives the update cycle through three kinds of XML-backed parser: a configuration file with the
 * installed version and workspace, an update list of versions and targets, and one instruction
 * parser per pending version. Initialize loads the configuration; CheckUpdate loads the list and
 * compares versions; handleUpdate gets confirmation; Update applies each newer version in turn and
 * rewrites the configuration. Everything reaches the observer through events, and the parser
 * fields are shared state, so Initialize must come before CheckUpdate, which must come before
 * handleUpdate and Update.
 */
using IWshRuntimeLibrary;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using File = System.IO.File;

namespace RenveVel
{
    public class UpdateModel : IUpdateModel
    {
        private string XNom_exe = "";
        private string XPath = "";
        private IModelObserver observer;
        /// <summary>
        /// Configuration parser; it survives Restart() unless all is true, so the installed version
        /// carries over between checks.
        /// </summary>
        private CFG_XMLParser fichierCFG;
        /// <summary>
        /// Update-list parser; it is rebuilt on each CheckUpdate and dropped by Restart.
        /// </summary>
        private MAJ_XMLParser fichierMAJ;
        /// <summary>
        /// One parser per applied version, kept so CleanUp can delete their files and endDownload
        /// can flag them; null until Update runs.
        /// </summary>
        private List<TDU_XMLParser> fichierTDU;

        public event EventWithParameter<UpdateModel, ModelEventArgs> mainTextUpdated;

        public event EventWithParameter<UpdateModel, ModelEventArgs> logTextUpdated;

        public event EventWithParameter<UpdateModel, MessageBoxEventArgs> popUp;

        public event EventWithParameter<UpdateModel, ButtonEnabledEventArgs> updating;

        public event EventHandler<UpdateModel> resetEvent;

        /// <summary>
        /// Must be called before Initialize, since each parser attaches to the stored observer;
        /// each call adds the handlers again, so attaching twice doubles every notification.
        /// </summary>
        public void attach(IModelObserver imo)
        {
            observer = imo;
            mainTextUpdated += observer.dialogUpdated;
            popUp += observer.openMessageBox;
            updating += observer.UpdateButton;
            resetEvent += observer.reset;

            logTextUpdated += observer.logUpdated;
        }

        /// <summary>
        /// With bypass, the installed version becomes 0, so any listed version above 0 counts as
        /// newer. Exceptions are reported by pop-up and log rather than thrown.
        /// </summary>
        public void Initialize(bool bypass = false)
        {
            try
            {
                SaveExeName();

                //  On télécharge le fichier de configuration
                this.fichierCFG = new CFG_XMLParser(this.XNom_exe, this.XPath, "cfg");
                this.fichierCFG.attachParser(observer);
                this.fichierCFG.LoadXml(@"C:\local\");
                this.fichierCFG.parse();

                if (bypass == true)
                {
                    this.fichierCFG.setVersion(0);
                }

                // The version shows with two decimals, e.g. 1.5 is displayed as "1.50".
                mainTextUpdated?.Invoke(this, new ModelEventArgs("", fichierCFG.getTitle() + " version " + fichierCFG.getVersion().ToString("0.00"), "", true));
                mainTextUpdated?.Invoke(this, new ModelEventArgs(fichierCFG.getMessage() + "\r\n" + XNom_exe + "\r\n", "", "", false, false, true));

                //  On créer un lien sur le bureau
                if (checkPermissions(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)) == true
                    && !File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), XNom_exe + ".lnk"))
                    && (fichierCFG.getWorkSpace().ToLower() == @"C:\local\".ToLower()))
                {
                    // Reached only when the desktop is writable, no shortcut with this name exists
                    // yet, and the workspace matches the fixed local folder, ignoring case.
                    appShortcutToDesktop(XNom_exe);
                }
            }
            catch (Exception e)
            {
                popUp?.Invoke(this, new MessageBoxEventArgs(e.Message, "Erreur", MessageBoxIcon.Error, MessageBoxButtons.OK, "Erreur"));
                logTextUpdated?.Invoke(this, new ModelEventArgs("Exception: " + e.Message + "\r\n"));
                logTextUpdated?.Invoke(this, new ModelEventArgs(e.ToString() + "\r\n"));
                reset();
            }
        }

        /// <summary>
        /// Restart() first drops the previous update-list and instruction parsers but keeps the
        /// configuration. The write check applies only when the workspace exists, so a missing
        /// workspace passes. The update button is disabled during the check and enabled again
        /// before the result is returned.
        /// </summary>
        public bool CheckUpdate()
        {
            Restart();
            try
            {
                if (Directory.Exists(fichierCFG.getWorkSpace()) == true && checkPermissions(fichierCFG.getWorkSpace()) == false)
                {
                    logTextUpdated?.Invoke(this, new ModelEventArgs("Exception: Permission d'écriture dans " + fichierCFG.getWorkSpace() + " refusée\r\n", "", "", false, false, false, true));
                    throw new Exception(" Permission d'écriture dans " + fichierCFG.getWorkSpace() + " refusée\r\n Tentez de relancer le programme en mode administrateur.");
                }

                reset();

                logTextUpdated?.Invoke(this, new ModelEventArgs("", "", "", false, false, true));

                //  On bloque le button de MAJ, pendant la vérification
                updating?.Invoke(this, new ButtonEnabledEventArgs(false));

                fichierCFG.execute();

                this.fichierMAJ = new MAJ_XMLParser(this.XNom_exe, this.XPath, "maj");
                this.fichierMAJ.attachParser(observer);

                this.fichierMAJ.LoadXml(@"C:\local\");
                this.fichierMAJ.parse();

                //  On débloque le button de MAJ
                updating?.Invoke(this, new ButtonEnabledEventArgs(true));

                //  On retourne si la version est a jour ou non;
                return UpToDate();
            }
            catch (Exception e)
            {
                popUp?.Invoke(this, new MessageBoxEventArgs(e.Message, "Erreur", MessageBoxIcon.Error, MessageBoxButtons.OK, "Erreur"));
                logTextUpdated?.Invoke(this, new ModelEventArgs("Exception: " + e.Message + "\r\n", "", "", false, false, false, true));
                logTextUpdated?.Invoke(this, new ModelEventArgs("Exception: " + e.ToString() + "\r\n", "", "", false, false, false, true));
                reset();

                mainTextUpdated?.Invoke(this, new ModelEventArgs(fichierCFG.getMessage() + "\r\n"));

                CleanUp();
            }
            // Reached only through the catch: a failed check reports "up to date", so it never
            // leads to an install.
            return true;
        }

        /// <summary>
        /// Returns true only when an update is pending and either command-line mode is on or the
        /// user answers Yes. A false upToDate from UpToDate means the list has at least one entry,
        /// so getNombreMaj()-1 is not negative. Returning true leaves the button disabled, since
        /// the install follows.
        /// </summary>
        public bool handleUpdate(bool upToDate, bool commandLine = false)
        {
            try
            {
                //  On bloque le button de MAJ, pendant la vérification
                updating?.Invoke(this, new ButtonEnabledEventArgs(false));

                if (!upToDate)  //  Si elle n'est pas a jour
                {
                    //  On lance la mise à jour automatiquement
                    if (commandLine)
                    {
                        return true;
                    }
                    else
                    {
                        //  On demande a l'utilisateur s'il veut faire la maj
                        MessageBoxEventArgs e = new MessageBoxEventArgs("Une mise à jour est disponible: \r\n Description: \r\n"
                                                   + fichierMAJ.getExplicationMaj(fichierMAJ.getNombreMaj() - 1) + "\r\n"
                                                   + " Voulez-vous installer cette mise à jour?\r\n",
                                                   " Mise à jour  " + fichierMAJ.getVersionMaj(fichierMAJ.getNombreMaj() - 1),
                                                   MessageBoxIcon.Question, MessageBoxButtons.YesNo, "MaJ");
                        // Called without a null check: with no subscriber, the exception lands in
                        // the catch and false is returned. The handler must set e.res before it
                        // returns, as it is read right after.
                        popUp.Invoke(this, e);

                        if (e.res == DialogResult.Yes)  //  Si l'utilisateur clique sur 'oui' on lance la MAJ
                        {
                            return true;
                        }
                    }
                }
                else  //  Si elle est a jour
                {
                    mainTextUpdated.Invoke(this, new ModelEventArgs("TALNOREX est à jour\r\n"));
                    CleanUp();
                }

                //  On débloque le button de MAJ
                updating?.Invoke(this, new ButtonEnabledEventArgs(true));
                return false;
            }
            catch (Exception e)
            {
                popUp?.Invoke(this, new MessageBoxEventArgs(e.Message, "Erreur", MessageBoxIcon.Error, MessageBoxButtons.OK, "Erreur"));
                logTextUpdated?.Invoke(this, new ModelEventArgs("Exception: " + e.Message + "\r\n", "", "", false, false, false, true));
                logTextUpdated?.Invoke(this, new ModelEventArgs("Exception: " + e.ToString() + "\r\n", "", "", false, false, false, true));
                reset();

                mainTextUpdated?.Invoke(this, new ModelEventArgs(fichierCFG.getMessage() + "\r\n"));

                CleanUp();
            }
            return false;
        }

        private void SaveExeName()
        {
            this.XPath = Application.StartupPath + "\\";
            this.XNom_exe = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
        }

        /// <summary>
        /// Up to date means no entry's version is above the installed one: installed 1.20 against
        /// 1.10 and 1.30 gives false at 1.30. An empty list gives true.
        /// </summary>
        private bool UpToDate()
        {
            int nb = this.fichierMAJ.getNombreMaj();
            for (int i = 0; i < nb; i++)
            {
                if (this.fichierCFG.getVersion() < this.fichierMAJ.getVersionMaj(i))
                    return false;
            }
            return true;
        }

        private void reset()
        {
            //  On vide les logs
            resetEvent?.Invoke(this);
        }

        /// <summary>
        /// Applies in list order each entry above the current version, raising the version after
        /// every one that succeeds. For example, installed 1.0 with 1.1, 1.3, 1.2 runs 1.1 and then
        /// 1.3, and skips 1.2 because it is now below 1.3. The configuration is written only when
        /// every entry succeeds.
        /// </summary>
        public void Update()
        {
            try
            {
                //  On bloque le button de MAJ
                updating?.Invoke(this, new ButtonEnabledEventArgs(false));

                //  On execute les commandes initiales du fichier de maj
                if (fichierMAJ.execute() == false)
                    throw new Exception("Impossible d'executer le fichier");

                fichierTDU = new List<TDU_XMLParser>();

                //  Mise a jour de chaque fichier
                for (int i = 0; i < fichierMAJ.getNombreMaj(); i++)
                {
                    if (fichierMAJ.getVersionMaj(i) > fichierCFG.getVersion())
                    {
                        // The instruction file's name is the executable name plus the list index,
                        // e.g. index 2 gives name + "2".
                        fichierTDU.Add(new TDU_XMLParser(this.XNom_exe + i.ToString(), this.XPath, "tdu"));
                        fichierTDU[fichierTDU.Count - 1].attachParser(observer);
                        //  On télécharge la mise à jour
                        fichierTDU[fichierTDU.Count - 1].LoadXml(fichierCFG.getWorkSpace());

                        fichierTDU[fichierTDU.Count - 1].parse();

                        //  On télécharge tous les fichiers indiqués dans le fichier XML au prealable pour vérifier
                        if (fichierTDU[fichierTDU.Count - 1].checkDownload() == false)
                        {
                            throw new Exception("Fichiers introuvables sur internet \r\n Vérifiez votre connection internet \r\n Si le problème persiste contactez l'assistance TALNOREX ");
                        }

                        if (fichierTDU[fichierTDU.Count - 1].execute() == false)
                        {
                            throw new Exception("Impossible de télécharger les fichiers\r\n Vérifiez votre connection internet \r\n Si le problème persiste contactez l'assistance TALNOREX ");
                        }

                        // Recorded as each version finishes, so the comparison for the next entry
                        // uses the version just applied.
                        fichierCFG.setVersion(fichierMAJ.getVersionMaj(i));
                        fichierCFG.setAdresse(fichierMAJ.getCibleMaj(i));
                    }
                }

                mainTextUpdated?.Invoke(this, new ModelEventArgs("", fichierCFG.getTitle() + " version " + fichierCFG.getVersion().ToString("0.00"), "", true));
                //  On réecrit le fichier de configuration avec les nouvelles versions
                fichierCFG.write();
            }
            catch (Exception e)
            {
                popUp?.Invoke(this, new MessageBoxEventArgs(e.Message, "Erreur", MessageBoxIcon.Error, MessageBoxButtons.OK, "Erreur"));
                logTextUpdated?.Invoke(this, new ModelEventArgs("Exception: " + e.Message + "\r\n", "", "", false, false, false, true));
                logTextUpdated?.Invoke(this, new ModelEventArgs(e.ToString() + "\r\n", "", "", false, false, false, true));
                reset();

                mainTextUpdated?.Invoke(this, new ModelEventArgs(fichierCFG.getMessage() + "\r\n"));

                // Drops the update-list and instruction parsers; the configuration keeps any
                // versions raised before the failure but is not written.
                Restart();
            }
            // Runs on both paths; after a failure Restart has already set the parsers to null, so
            // there is nothing for it to delete.
            CleanUp();
        }

        /// <summary>
        /// Creates or overwrites a .lnk on the desktop, named after the executable, that points to
        /// the running executable with its startup folder as working directory.
        /// </summary>
        private void appShortcutToDesktop(string linkName)
        {
            //  Définition du raccourci pour le bureau
            string deskDir = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            WshShell shell = new WshShell();

            //  Ne pas modifier les 3 lignes ci-dessous, impossible de compiler si modifiées
            string shortcutAddress = Path.Combine(deskDir, XNom_exe + ".lnk");
            IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutAddress);

            //  Nom du lien
            shortcut.Description = "Module de mise à jour de TALNOREX";
            //  Répertoire principal
            shortcut.WorkingDirectory = Application.StartupPath;
            //  Application a lancer
            shortcut.TargetPath = Application.ExecutablePath;
            shortcut.Save();
        }

        /// <summary>
        /// Probes write access by creating a temp file with CreateNew, writing one byte and
        /// deleting it. CreateNew fails if that file already exists, so a leftover probe file makes
        /// the folder count as not writable. A null or missing directory gives false.
        /// </summary>
        private bool checkPermissions(string directoryName)
        {
            bool canWrite = false;
            string fileName = Path.Combine(directoryName ?? "", "tempFile.tmp");

            if (Directory.Exists(directoryName))
            {
                try
                {
                    using (FileStream fs = new FileStream(fileName, FileMode.CreateNew, FileAccess.Write))
                    {
                        fs.WriteByte(0xff);
                    }

                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                        canWrite = true;
                    }
                }
                catch (Exception)
                {
                    canWrite = false;
                }
            }
            return canWrite;
        }

        /// <summary>
        /// With all set, the configuration parser is dropped too, and Initialize must then run
        /// before CheckUpdate, which reads it.
        /// </summary>
        public void Restart(bool all=false)
        {
            if (all == true && this.fichierCFG != null)
            {
                this.fichierCFG.Dispose();
                this.fichierCFG = null;
            }
            if (this.fichierMAJ != null)
            {
                this.fichierMAJ.Dispose();
                this.fichierMAJ = null;
            }
            if (this.fichierTDU != null)
            {
                while (this.fichierTDU.Any())
                {
                    fichierTDU[0].Dispose();
                    fichierTDU.RemoveAt(0);
                }
                this.fichierTDU = null;
            }
        }

        /// <summary>
        /// Deletes the files at the locations reported by the update-list parser and each
        /// instruction parser; the parsers themselves stay in memory.
        /// </summary>
        public void CleanUp()
        {
            if (fichierMAJ != null && File.Exists(fichierMAJ.getLocation()))
            {
                File.Delete(fichierMAJ.getLocation());
            }

            if (fichierTDU != null)
            {
                foreach (var item in fichierTDU)
                {
                    if (File.Exists(item.getLocation()))
                    {
                        File.Delete(item.getLocation());
                    }
                }
            }
        }

        /// <summary>
        /// Only sets the download-ended flag on each existing parser; no files are touched.
        /// </summary>
        public void endDownload()
        {
            if (fichierMAJ != null)
            {
                fichierMAJ.setDownloadEnded(true);
            }

            if (fichierTDU != null)
            {
                foreach (var item in fichierTDU)
                {
                    item.setDownloadEnded(true);
                }
            }
        }
    }
}
