/*
 * Parses an update description XML into four lists, with one version number per top-level MaJ
 * element and its Description, TDU and CibleMaJ children's text appended to the other three. parse
 * must run before execute or any getter, because it creates the lists and sets the update count.
 * parse stops at the first unexpected tag, logs an error and returns false. execute then calls
 * download once per counted update and stops at the first failure. Dispose empties and releases
 * the lists after the base disposal.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

namespace RenveVel
{
    class MAJ_XMLParser : AXMLParser
    {
        /// <summary>
        /// The getters read all four lists with the same index i.
        /// </summary>
        private List<Double> Version_Maj;
        private List<String> Explication_Maj;
        private List<String> Script_Maj;
        private List<String> Cible_Maj;
        private int Nombre_Maj;

        public MAJ_XMLParser(string pnom, string ppath, string pext) : base(pnom, ppath, pext)
        { }

        public override bool parse()
        {
            //tous les noeuds de type "MaJ" dans ce document
            Nombre_Maj = doc.GetElementsByTagName("MaJ").Count;
            // New lists on every call, so a second parse drops earlier results.
            Version_Maj = new List<Double>();
            Explication_Maj = new List<String>();
            Script_Maj = new List<String>();
            Cible_Maj = new List<String> ();
            //arborescence XML à deux niveaux
            foreach (XmlNode node in nodes)
            {
                switch (node.Name)
                {
                    // balise Maj, balise de début de sequence de mise à jour pour une version donné
                    case "MaJ":
                        // A MaJ without a Version attribute throws here, because
                        // Attributes["Version"] is then null.
                        Version_Maj.Add(Convert.ToDouble(node.Attributes["Version"].Value, nfi1));
                        foreach (XmlNode fils in node.ChildNodes)
                        {
                            // XML comments inside MaJ are named "#comment" and so also fall to the
                            // default branch and abort, leaving the lists partly filled.
                            switch (fils.Name)
                            { 
                                case "Description":
                                    Explication_Maj.Add(fils.InnerText);
                                    break;
                                case "TDU":
                                    Script_Maj.Add(fils.InnerText);
                                    break;
                                case "CibleMaJ":
                                    Cible_Maj.Add(fils.InnerText);
                                    break;
                                
                                 default:
                                    OnLogChanged(new ModelEventArgs("Erreur dans le Fichier .MAJ: Balise inconnue" + "\r\n", "", "", false, false, false, true));
                                    return false;
                            }//balise interne
                           
                         }//fils
                        break;
                   // Top-level Script elements are accepted and skipped.
                   case "Script":
                        break;
                    // balise d'execption, toute autre balise
                    default:
                        OnLogChanged(new ModelEventArgs("Erreur dans le Fichier .MAJ: Balise inconnue" + "\r\n", "", "", false, false, false, true));
                        return false;
                }//balise un
            }
            return true;

        }

        public override bool execute() 
        {
            // Script_Maj needs one entry per counted MaJ. For example, with path "C:\x\", nom
            // "maj" and two updates, the files are C:\x\maj0.tdu and C:\x\maj1.tdu.
            for (int i = 0; i < Nombre_Maj; i++ )
            {
                if (!this.download(Script_Maj[i], path + nom + i + ".tdu")) return false;
            }
            return true;
        }

        public double getVersionMaj(int i) { return Version_Maj[i]; }
        public string getScriptMaj(int i) { return Script_Maj[i]; }
        public string getExplicationMaj(int i) { return Explication_Maj[i]; }
        public int getNombreMaj() { return Nombre_Maj; }
        public string getCibleMaj(int i) { return Cible_Maj[i]; }
        public override void Dispose() 
        {
            base.Dispose();
            if (Version_Maj != null)
            {
                // Removes the front entry of every list once per Version_Maj entry. Any list
                // holding more entries keeps the extra ones until it is set to null below.
                while (Version_Maj.Any())
                {
                     Version_Maj.RemoveAt(0);
                    if (Script_Maj != null && Script_Maj.Any())
                    {
                        Script_Maj.RemoveAt(0);
                    }
                    if (Explication_Maj != null && Explication_Maj.Any())
                    {
                        Explication_Maj.RemoveAt(0);
                    }
                    if (Cible_Maj != null && Cible_Maj.Any())
                    {
                        Cible_Maj.RemoveAt(0);
                    }
                       
                }
            }
            Version_Maj = null;
            Script_Maj = null;
            Explication_Maj = null;
            Cible_Maj = null;
        }
    }
}
