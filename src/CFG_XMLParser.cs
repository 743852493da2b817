/*
 * Reads the configuration file's top-level elements into fields, then builds a display message
 * with the title and year put in. execute shows that message and downloads the update file from
 * the configured address to path+nom+".maj". write stores the version and address back into the
 * same file. parse needs LoadXml to have filled nodes first.
 */
using System;
using System.Xml;
using System.Text.RegularExpressions;
namespace RenveVel
{
    internal class CFG_XMLParser : AXMLParser
    {
        //#### attributs spécifiques

        private double version;
        private string config = "";
        private string ADR_Fichier_maj = "";
        private string TIT_Titre = "";
        /// <summary>
        /// Starts at the default workspace and is replaced by a Temp element; callers read it
        /// through getWorkSpace.
        /// </summary>
        private string TMP_C_local = CONSTANTES.DEFAULT_PATH;

        private string annee = "";

        private string message = "";

        //###################################################################################################
        public CFG_XMLParser(string pnom,string ppath,string pext) : base(pnom,ppath,pext) { }
        //### abstract methode
        public override bool parse()
        {
            //récupération des attributs dans les balises du fichier de config
            foreach (XmlNode item in this.nodes)
            {
                // Element names are matched case-sensitively against CONSTANTES. An unknown name
                // is logged but does not stop parsing, and Script elements are ignored.
                switch (item.Name)
                {
                    //order d'apparition!
                    case CONSTANTES.CFG:
                        config = item.InnerText.Trim();
                        break;
                    case CONSTANTES.ADRESSE:
                        ADR_Fichier_maj = item.InnerText.Trim();
                        break;
                    case CONSTANTES.TITRE:
                        TIT_Titre = item.InnerText.Trim();
                        break;
                    case CONSTANTES.ANNEE:
                        annee = item.InnerText.Trim();
                        break;
                    case CONSTANTES.MSG:
                        // Two line breaks are added so the message stands apart from text shown
                        // after it.
                        message = item.InnerText.Trim() + "\r\n\r\n";
                        break;
                    case CONSTANTES.TEMP:
                        TMP_C_local = item.InnerText.Trim();
                        break;
                    case CONSTANTES.VERSION:
                        // Parsed with the invariant format, so "2.5" reads as 2.5. Non-numeric
                        // text throws a FormatException out of parse. Values above 200.0 are
                        // parsed again with the current culture.
                        version = Convert.ToDouble(item.InnerText.Trim(), nfi1);
                        if (!(version > 200.0)) continue;
                        version = Convert.ToDouble(item.InnerText.Trim());
                        break;
                    case CONSTANTES.SCRIPT:

                        break;
                    default:
                        OnLogChanged(new ModelEventArgs("Erreur dans le fichier de configuration CFG : Balise inconnue", "", "", false, false, false, true));
                        break;
                }
            }
            //Applicataion des paramètres lus dans le message
            message = Regex.Replace(message, @"{Titre}", TIT_Titre, RegexOptions.IgnoreCase);
            message = Regex.Replace(message, @"{Annee}", annee, RegexOptions.IgnoreCase);
            

            return true;
        }
        public override bool execute()
        {
           OnMessageChanged(new ModelEventArgs(this.message + "\r\n"));
           // download either returns true or throws, so a failed download reaches the caller as an
           // exception.
           return download(ADR_Fichier_maj, path+nom+ ".maj");
        }
        

        public bool write()
        {
            // Update sous-type et version du param
            doc.SelectSingleNode("/Script/Version").InnerText = version.ToString("0.00", nfi1);
            doc.SelectSingleNode("/Script/Adresse").InnerText = ADR_Fichier_maj;
            // Saves doc over the loaded file. doc holds the text after LoadXml's path replacement,
            // so the file on disk ends up with the substituted workspace paths.
            doc.Save(this.fullNameAndPath);
            return true;
        }

        //##### Getters & setters
        public string getADR(){ return this.ADR_Fichier_maj; }
        public string getTitle() { return this.TIT_Titre; }
        public string getWorkSpace() { return this.TMP_C_local; }
        public string getMessage() { return message; }
        public double getVersion() { return version; }
        public void setVersion(double version) { this.version = version; }
        public void setAdresse(string adresse) { this.ADR_Fichier_maj = adresse; }

    }
}
