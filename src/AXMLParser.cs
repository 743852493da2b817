/*
 * Loads an XML settings file into memory, rewrites a default workspace path inside its text, and
 * hands the root's child nodes to subclasses, which read them in parse and act on them in execute.
 * It also downloads files over HTTP. A HEAD request checks the URL and returns its size, then an
 * asynchronous WebClient transfer starts, and the calling thread loops until OnDownloadCompleted
 * sets downloadEnded or one of two time limits runs out. Before a file is read or written,
 * waitFile polls until no other process holds it. Log text, messages and progress reach observers
 * through the events that attachParser wires up. The expected order is constructor, LoadXml,
 * parse, then execute.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace RenveVel
{
    /// <summary>
    /// Subclasses implement parse, which reads this.nodes and so needs a successful LoadXml first,
    /// and execute, which performs the configured work.
    /// </summary>
    internal abstract class AXMLParser
    {
        /// <summary>
        /// Invariant number format, so text such as "1.50" parses and formats the same whatever the
        /// machine's regional settings are.
        /// </summary>
        protected System.Globalization.NumberFormatInfo nfi1 = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
        protected XmlDocument doc;
        /// <summary>
        /// Filled by LoadXml only when the root element has children; until then it is null, and
        /// parse iterating it would fail.
        /// </summary>
        protected XmlNodeList nodes;
     
        /// <summary>
        /// Set to false at the start of download and to true by OnDownloadCompleted, which runs on
        /// the WebClient callback or through setDownloadEnded; the waiting loop in download polls
        /// it.
        /// </summary>
        protected bool downloadEnded;
        
        protected string nom = "", path = "", ext = "";
        /// <summary>
        /// Built by plain concatenation, so path must end with a separator: path "D:\app\", nom
        /// "setup", ext "xml" give "D:\app\setup.xml".
        /// </summary>
        protected string fullNameAndPath = "";
        
        /// <summary>
        /// Stall timer: download restarts it, and so does every progress event, so it measures the
        /// time since the last data arrived.
        /// </summary>
        private Stopwatch watch = new Stopwatch();
        private WebClient webClient;
        /// <summary>
        /// Stays null unless the completion handler reports an error; download resets it before
        /// each transfer and reads it afterwards.
        /// </summary>
        private String webError;

        public abstract bool parse();
        public abstract bool execute();

        /// <summary>
        /// Both ServicePointManager settings are process-wide, so they apply to every later HTTP
        /// request in the program, not only to this instance.
        /// </summary>
        public AXMLParser(string pnom, string ppath, string pext)
        {
            this.nom = pnom; this.path = ppath; this.ext = pext;
            this.fullNameAndPath = path + nom + "." + ext;
            // Enable the Expect 100-Continue behaviour
            System.Net.ServicePointManager.Expect100Continue = true;
            // Force TLS 1.2
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }
        /**
         * \fn public bool LoadXml<workSpace = "C:\local\">
         * \param workSpace  default path for the file
         * \brief Load a file that holds settings for this class.
         * returns true if the root node holds child nodes
         */


        public bool LoadXml(String workSpace= CONSTANTES.DEFAULT_PATH)
        {
            
            // The existence check sits outside the try, so a missing file throws its own message
            // rather than one of the generic messages from the catch blocks below.
            OnLogChanged(new ModelEventArgs("Chargement du fichier XML: " + this.fullNameAndPath + "\r\n"));
            //Verification de l'existance du fichier dans la bonne arborescence
            if (!File.Exists(this.fullNameAndPath)) { 
                OnLogChanged(new ModelEventArgs("ERREUR: Fichier introuvable :" + this.fullNameAndPath + "\r\n", "", "", false, false, false, true));
                throw new System.Exception("Erreur dans les fichiers de configuration\r\nFichier introuvable\r\nContactez l'assistance TALNOREX");
            }
            try
            {
                //Attente de la disponibilité
                waitFile(this.fullNameAndPath);
                //On récupère l'encodage correspondant à ce fichier parmi ceux qu'on gère
                Encoding encoding = GetEncoding(this.fullNameAndPath);
                doc = new XmlDocument();
                // With no resolver, external DTDs and entities named in the file are not fetched
                // while loading.
                doc.XmlResolver = null;
                //Chargement du fichier en mémoire via un Stream pour spécifier l'encodage
                string inter;
                // FileShare.None opens the file exclusively; if another process still holds it,
                // the IOException reaches the generic catch below and becomes a configuration
                // error.
                using (FileStream fileStream = new FileStream(this.fullNameAndPath, FileMode.Open, FileAccess.Read, FileShare.None)){
                    using (var reader = new StreamReader(fileStream, encoding)){
                        inter = reader.ReadToEnd();
                        reader.Dispose();
                        fileStream.Dispose();
                    }
                }
                //Nécessaire de faire un remplacement de caractère manuellement pour éviter de rentrer en dur le 'C'
                inter = Regex.Replace(inter, @"C:\\local\\", workSpace, RegexOptions.IgnoreCase);
                // Parses the text after the replacement above, which matches C:\local\ in any
                // letter case: "c:\LOCAL\data.zip" with workSpace "D:\w\" becomes "D:\w\data.zip".
                // doc therefore holds the substituted paths, and a later doc.Save writes them
                // back.
                doc.LoadXml(inter);
                XmlNode listeNoeud = doc.DocumentElement;
                // An empty root returns false without throwing, and nodes keeps any value it had
                // before.
                if (listeNoeud != null && listeNoeud.HasChildNodes)
                {
                    this.nodes = listeNoeud.ChildNodes;
                    return true;
                }
                else
                    return false;
            }
            //Balise mal formée
            catch (XmlException e)
            {
                // Malformed XML is logged three times (summary, message, full trace), and the
                // thrown exception names only the extension, not the file.
                OnLogChanged(new ModelEventArgs("ERREUR: Fichier XML mal formé :" + this.fullNameAndPath + "\r\n", "", "", false, false, false, true));
                OnLogChanged(new ModelEventArgs(e.Message + "\r\n", "", "", false, false, false, true));
                OnLogChanged(new ModelEventArgs(e.ToString() + "\r\n", "", "", false, false, false, true));
                throw new System.Exception("Erreur dans le fichier de configuration " + this.ext + "\r\nContactez l'assistance TALNOREX");
            }
            catch (System.Exception e)
            {
                // Catches everything else, including the timeout from waitFile and file-open
                // failures; the detail goes only to the log, and the caller gets a fixed message.
                OnLogChanged(new ModelEventArgs("ERREUR: Fichier concerné :" + this.fullNameAndPath + "\r\n", "", "", false, false, false, true));
                OnLogChanged(new ModelEventArgs(e.Message + "\r\n", "", "", false, false, false, true));
                OnLogChanged(new ModelEventArgs(e.ToString() + "\r\n", "", "", false, false, false, true));
                throw new System.Exception("Erreur dans le fichier de configuration " + this.ext + "\r\nContactez l'assistance TALNOREX");
            }
        }
        
        /***
         * \fn protected void OnWaiting<>
         * \brief trigger Waiting evt
         */
        protected virtual void OnWaiting()
        {
            // download's loop raises this on every pass, so a subscriber's handler runs on the
            // waiting thread over and over while a transfer is in progress.
            this.wait?.Invoke(this);
        }
        /***
         * \fn protected void OnMessageChanged <ModelEventArgs e>
         * \brief trigger MessageChanged evt
         */
        protected virtual void OnMessageChanged(ModelEventArgs e)
        {
            this.mainChanged?.Invoke(this, e);
        }
        /***
         * \fn protected void OnLogChanged <ModelEventArgs e>
         * \brief trigger LogChanged evt
         */
        protected virtual void OnLogChanged(ModelEventArgs e)
        {
            this.logChanged?.Invoke(this, e);
        }
        /***
         * \fn protected void OnProgressChanged <ModelEventArgs e>
         * \brief trigger ProgressChanged evt
         */
        protected virtual void OnProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Restarting the stall timer here means the TIMEOUT limit counts from the latest
            // progress event, not from the start. UserState is the array built in DownloadFile;
            // index 1 is the overall stopwatch, which is passed on to observers.
            watch.Restart();
            this.progressBar?.Invoke(this, new CustomProgressChangedEventArgs(e, (Stopwatch)((object[])e.UserState)[1],"",false,true));
        }
        /// <summary>
        /// Overload for progress that is not a download; it forwards the percentage unchanged to
        /// progressBarExec.
        /// </summary>
        protected virtual void OnProgressChanged(Object sender, ProgressBarEventArgs e)
        {
            this.progressBarExec?.Invoke(this, e);
        }
        protected virtual void OnMainProgressChanged(Object sender, ProgressBarEventArgs e)
        {
            this.mainProgressBar?.Invoke(this, e );
        }
        /// <summary>
        /// Observers subscribe through attachParser; each On... method invokes its event only if
        /// someone is subscribed.
        /// </summary>
        public event EventHandler<AXMLParser> wait;//wait
        // Sender, texte
        public event EventWithParameter<AXMLParser, ModelEventArgs> mainChanged;//Changement du texte principal visible 
        // Sender, texte
        public event EventWithParameter<AXMLParser, ModelEventArgs> logChanged;//Changement du log ( toujours du texte)
        // Sender, data, stopWatch,texte, isPercetage, enable
        public event EventWithParameter<AXMLParser, CustomProgressChangedEventArgs> progressBar;//Changement de la progressBar avec DL file
        // Sender, ProgressbarValue
        public event EventWithParameter<AXMLParser, ProgressBarEventArgs> progressBarExec;//Changement de la progressBar avec AXML
        // Sender, ProgressbarValue
        public event EventWithParameter<AXMLParser, ProgressBarEventArgs> mainProgressBar;//Changement de progressBar principale

        //#### protected bool DownloadFile <urlAddress,location,watch>
        protected bool DownloadFile(string urlAddress, string location,Stopwatch watch)
        {
            string url = "";
            // Waits on location as it was passed, before it is resolved against path below.
            waitFile(location);
            this.webClient = new WebClientnoKA();
            // Handlers are attached to this fresh client, which replaces whatever the webClient
            // field held before.
            this.webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(OnDownloadCompleted);
            this.webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(OnProgressChanged);
            Uri URL = new Uri(urlAddress);

            // Tells progress observers a new transfer is starting: set is true and there is no
            // data or stopwatch yet.
            progressBar?.Invoke(this, new CustomProgressChangedEventArgs(null,null,"",true));
            try
            {
                // Start downloading the file
                if (!Path.IsPathRooted(location))
                {
                    // Relative locations are taken as relative to path; rooted ones are used as
                    // they are.
                    url = path + location;
                }
                else
                {
                    url = location;
                }
                OnLogChanged(new ModelEventArgs("Téléchargement de : " + urlAddress + ".... \r\n"));
                OnLogChanged(new ModelEventArgs("Emplacement : " + url + ".... \r\n"));
                // Returns at once. The state array {urlAddress, watch} is read back by
                // OnDownloadCompleted (index 0) and OnProgressChanged (index 1). The true returned
                // below only means the transfer started; download waits for it to finish.
                this.webClient.DownloadFileAsync(URL, url,new object[] {urlAddress,watch });
            }
            catch (System.Exception)
            {
                // Only failures to start the transfer land here; errors during the transfer arrive
                // later in OnDownloadCompleted.
                OnLogChanged(new ModelEventArgs("ERREUR: Téléchargement du fichier  " + urlAddress + " impossible \r\n", "", "", false, false, false, true));
                this.webClient.CancelAsync();
                this.webClient.Dispose();
                throw new System.Exception("Impossible de télécharger les fichiers \r\n Vérifiez votre connection internet \r\n Si le problème persiste contactez l'assistance TALNOREX ");
                
            }
            return true;
        }
        //######## protected bool download <url,location>
        protected bool download(string url, string location)
        {
            // Overall timer for the whole transfer, checked against tempsImparti; the field watch
            // covers stalls instead.
            Stopwatch watchthr = new Stopwatch();
            //Watchdog
            this.downloadEnded = false;
            webError = null;
            // taille is a starting value that URLExists overwrites. That overload either returns
            // true or throws, so on return taille holds the server's reported length.
            long taille = 1000000, tempsImparti = 0;
            if (this.URLExists(url, ref taille))
            {
                watchthr.Restart();
                watch.Restart();
                this.DownloadFile(url, location,watchthr);
                // Budget in ms is size divided by MIN_SPEED (bytes per ms), plus TIMEOUT. With
                // 1,000,000 bytes: 1000000/50 + 10000 = 30000 ms. With an unknown length of -1,
                // integer division gives 0, so the budget is 10000 ms.
                tempsImparti = ((taille / CONSTANTES.MIN_SPEED) + CONSTANTES.TIMEOUT);
                OnLogChanged(new ModelEventArgs("Telechargement: "+url +"  Temps imparti: "+ tempsImparti + " ms\r\n"));
                // Busy-waits with no sleep; the loop ends when OnDownloadCompleted sets
                // downloadEnded, when watch (restarted on every progress event) passes TIMEOUT
                // with no progress, or when watchthr passes the total budget tempsImparti.
                while (!downloadEnded && ((watch.ElapsedMilliseconds < CONSTANTES.TIMEOUT)&&(watchthr.ElapsedMilliseconds< tempsImparti))){ OnWaiting(); }
                // Both timers are stopped before the checks below so their elapsed times no longer
                // change. CancelAsync does nothing if the transfer has already completed.
                watch.Stop();
                watchthr.Stop();
                this.webClient.CancelAsync();
                this.webClient.Dispose();
                System.GC.Collect();
                // The transfer fails if it stalled longer than TIMEOUT, if the client reported an
                // error, or if it ran past the total budget.
                if ((watch.ElapsedMilliseconds > CONSTANTES.TIMEOUT)||(!(webError == null))||(watchthr.ElapsedMilliseconds > tempsImparti))
                {
                    // Removes the partial file, resolving a relative location against path the
                    // same way DownloadFile did.
                    deleteFile(Path.IsPathRooted(location) ? location : path + location);
                    // Timeouts and client errors get different log lines and messages, but both
                    // end in an exception, so a failed transfer never returns normally.
                    if (webError == null)
                    {
                        if (watch.ElapsedMilliseconds > CONSTANTES.TIMEOUT)
                        {
                            OnLogChanged(new ModelEventArgs("Erreur timeout, arrêt trop long lors du téléchargement\r\n", "", "", false, false, false, true));
                        }
                        if (watchthr.ElapsedMilliseconds > tempsImparti)
                        {
                            OnLogChanged(new ModelEventArgs("Erreur timeout,temps global de téléchargement trop long\r\n", "", "", false, false, false, true));
                        }
                        throw new System.Exception("Problème de connection lors du téléchargement\r\n Veuillez vérifier votre connection internet.");
                    }
                    else
                    {
                        OnLogChanged(new ModelEventArgs("Erreur lancée par le webClient téléchargement \r\n", "", "", false, false, false, true));
                        throw new System.Exception("Une Erreur s'est produite lors du téléchargement des fichiers");
                    }
                    
                }
                // watch is a shared field, so it is reset here, ready for the next transfer.
                watch.Reset();
                watchthr.Reset();
                return true;
            }
            return false;

        }
       

        /// <summary>
        /// Sends a HEAD request and, on a 200 response, reports the Content-Length through size.
        /// Any other status throws. Statuses for which GetResponse itself throws a WebException,
        /// such as 404, are logged and rethrown as a general exception.
        /// </summary>
        public bool URLExists(String url, ref long size)
        {
            WebRequest request = WebRequest.Create(url);
            request.Method = "HEAD";
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // Compares the enum name, so only 200 counts; other success codes such as 204
                    // take the error branch.
                    if (response.StatusCode.ToString() == "OK")
                    {
                        // ContentLength is -1 when the server sends no Content-Length header.
                        size = response.ContentLength;
                        return true;
                    }
                    else
                    {
                        // This throw happens inside the try but is not a WebException, so it
                        // passes by the catch below and goes straight to the caller.
                        size = -1;
                        OnLogChanged(new ModelEventArgs("ERREUR: fichier:  "+ url + " introuvable \r\n", "", "", false, false,false, true));
                        throw new System.Exception("Certains fichiers de mise à jour sont manquants sur internet\r\nVeuillez contacter l'assistance TALNOREX \r\n");
                    }
                        
                }
            }
            catch (WebException e)
            {
                OnLogChanged(new ModelEventArgs("ERREUR: fichier:  " + url + " introuvable \r\n", "", "", false, false, false, true));
                OnLogChanged(new ModelEventArgs("ERREUR: " + e.Message + "\r\n", "", "", false, false, false, true));
                OnLogChanged(new ModelEventArgs(e.ToString() + "\r\n", "", "", false, false, false, true));
                throw new System.Exception("Impossible de télécharger les fichiers de mise à jour \r\nFichier inaccessible sur internet \r\n" +
                                                "Veuillez vérifier votre connection internet puis recommencer \r\n");
            }
        }
        /// <summary>
        /// Same check without a size: a non-200 status returns false, but a WebException still
        /// throws.
        /// </summary>
        public bool URLExists(String url)
        {
            WebRequest request = WebRequest.Create(url);
            request.Method = "HEAD";
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode.ToString() == "OK")
                    {
                        return true;
                    }
                    else
                        return false;

                }
            }
            catch (WebException e)
            {
                OnLogChanged(new ModelEventArgs("ERREUR: fichier:  " + url + " introuvable \r\n", "", "", false, false, false, true));
                OnLogChanged(new ModelEventArgs("ERREUR: " + e.Message + "\r\n", "", "", false, false, false, true));
                OnLogChanged(new ModelEventArgs("ERREUR: " + e.ToString() + "\r\n", "", "", false, false, false, true));
                throw new System.Exception("Erreur impossible de télécharger les fichiers de mise à jour \r\n" +
                                                "Pas de connection internet \r\n" +
                                                "Veuillez vérifier votre connection internet puis recommencer \r\n");
            }
        }
        
        
        /// <summary>
        /// Runs once per transfer, for success, error or cancellation. downloadEnded is set last so
        /// that download's loop, once it sees the flag, also sees webError.
        /// </summary>
        private void OnDownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Vérifie si annulé
            if (e.Cancelled)
            {
                OnLogChanged(new ModelEventArgs("Téléchargement annulé\r\n", "", "", false, false, false, true));
            }
            
            if (e.Error != null)
            {
                // Index 0 of the state array built in DownloadFile is the source URL.
                string error = "Erreur du Téléchargement de : " + (string)((object[])e.UserState)[0]+"\r\n";
                error = error + e.Error.ToString() + "\r\n";
                OnLogChanged(new ModelEventArgs(error, "", "", false, false, false, true));
                webError = e.Error.ToString();
            }
            else
                OnLogChanged(new ModelEventArgs("Téléchargement de : " + (string)((object[])e.UserState)[0] + " Terminé avec succes\r\n"));
            this.downloadEnded = true;
        }
        //#### public Encoding GetEncoding <filename>
        public Encoding GetEncoding(string filename)
        {
            // Reads the first four bytes and matches them against byte-order marks; the first
            // pattern that matches decides. If the file is shorter than four bytes, the unread
            // bytes stay zero.
            waitFile(filename);
            var bom = new byte[4];
            using (var file = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                file.Read(bom, 0, 4);
                file.Dispose();
            }

            // Ordre important !!!
            if (bom[0] == 0x2b && bom[1] == 0x2f && bom[2] == 0x76) return Encoding.UTF7;
            // For example, a file starting EF BB BF is read as UTF-8.
            if (bom[0] == 0xef && bom[1] == 0xbb && bom[2] == 0xbf) return Encoding.UTF8;
            if (bom[0] == 0xff && bom[1] == 0xfe) return Encoding.Unicode; //UTF-16LE
            if (bom[0] == 0xfe && bom[1] == 0xff) return Encoding.BigEndianUnicode; //UTF-16BE
            if (bom[0] == 0 && bom[1] == 0 && bom[2] == 0xfe && bom[3] == 0xff) return Encoding.UTF32;
            // With no recognised mark, the file is read with Encoding.Default, whose code page
            // depends on the runtime and the system.
            return Encoding.Default;
        }
        //### protected void waitFile <filename>
        protected virtual void waitFile(string filename)
        {
            // Busy-polls IsFileinUse with no pause, logging an "In Use" line on each pass, for up
            // to TIMEOUT (10000 ms). A missing file returns at once.
            Stopwatch watchfile = new Stopwatch();
            watchfile.Restart();
            FileInfo file = new FileInfo(filename);
            if (File.Exists(filename))
            {
                while (IsFileinUse(file) && watchfile.ElapsedMilliseconds < CONSTANTES.TIMEOUT)
                {
                    OnLogChanged(new ModelEventArgs("In Use : " + filename + "\r\n", "", "", false, false,false, true));
                }
            }
            // Only the loop can push the elapsed time past TIMEOUT. The message uses nom and ext
            // rather than the filename argument.
            if(watchfile.ElapsedMilliseconds > CONSTANTES.TIMEOUT)
            {
                throw new System.Exception( "fichier"+nom+ "." + ext + " en cours d'utilisation par un autre programme.\r\n Veuillez le fermer");
            }
            watchfile.Reset();
        }
        //##### protected bool IsFileinUse
        protected virtual bool IsFileinUse(FileInfo file)
        {
            // Any IOException counts as in use, including a file that has vanished. Other
            // exceptions, such as UnauthorizedAccessException, are not caught and reach the
            // caller.
            FileStream stream = null;

            try
            {
                // Exclusive read open: any sharing conflict means another process holds the
                // file.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
                return false;
            }
            catch (IOException)
            {

                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }
        //##### delete un fichier
        private void deleteFile(string file)
        {
            // Retries with no pause and no limit until the file is gone, logging every failed
            // attempt.
            while (File.Exists(file))
            {
                try
                {
                    File.Delete(file);
                }
                catch
                {
                    OnLogChanged(new ModelEventArgs("File in use \r\n", "", "", false, false,false, true));
                }
            }
        }
        //####################   Méthode généralisée sur toutes les classes filles !!! ATTENTION !!! ####################
        //### virtual Methode pour pouvoir changer c'est comportement au besoin
        /// <summary>
        /// Méthode permettant d'attacher un objet observateur à cet object
        /// </summary>
        public virtual void attachParser(IModelObserver observer)
        {
            // Subscribes five of the six events; mainProgressBar must be hooked up separately.
            // Each call adds handlers again, so attaching the same observer twice makes it receive
            // every event twice.
            this.logChanged += new EventWithParameter<AXMLParser, ModelEventArgs>(observer.logUpdated);
            this.mainChanged += new EventWithParameter<AXMLParser, ModelEventArgs>(observer.dialogUpdated);
            this.wait += new EventHandler<AXMLParser>(observer.wait);
            this.progressBar += new EventWithParameter<AXMLParser, CustomProgressChangedEventArgs>(observer.obsProgressBar);
            this.progressBarExec += new EventWithParameter<AXMLParser, ProgressBarEventArgs>(observer.obsProgressBar);
        }
        /// <summary>
        /// Cancels and releases the current client, then clears the field, so a second call does
        /// nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if(this.webClient != null)
            {
                this.webClient.CancelAsync();
                this.webClient.Dispose();
            }
            this.webClient = null;
        }

        //############################  Outils       publics
        //#### recuperation emplacement
        public string getLocation()
        { return fullNameAndPath; }

        /// <summary>
        /// Lets outside code end download's waiting loop early. The transfer then counts as a
        /// success unless a timer has run out or webError is set.
        /// </summary>
        public void setDownloadEnded(bool value = true)
        { downloadEnded = value; }
    }
}
