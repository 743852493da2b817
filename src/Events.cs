using System;
using System.Net;
using System.Diagnostics;

namespace RenveVel
{
    /// <summary>
    /// These delegates take the sender's type as a parameter, so one delegate type serves every
    /// emitter.
    /// </summary>
    public delegate void EventWithParameter<S, E>(S sender, E e);            //Evènement avec émetteur et paramètres
    /// <summary>
    /// Inside namespace RenveVel this EventHandler&lt;S&gt; hides System.EventHandler&lt;T&gt;. It
    /// carries only the sender.
    /// </summary>
    public delegate void EventHandler<S>(S sender);                         //Evènement sans paramètre, seulement l'émetteur

    public class ModelEventArgs : EventArgs                                 //Evènement informant qu'il faut que le texte de la fenetre principale soit changé
    {
        public string text = "";                                    //Nouveau texte à afficher 
        public string title = "";                                   //Nouveau titre de la fenetre principale
        public string windowsTitle = "";                                   //Nouveau titre de la fenetre principale
        /// <summary>
        /// The initializers say true, but the constructor's defaults are false. Built through the
        /// constructor, both flags are false unless passed.
        /// </summary>
        public bool changeTitle = true;                             //Indique si il faut changer le titre
        public bool changeWindowsTitle = true;
        /// <summary>
        /// Defaults to false, meaning the text is appended to the log.
        /// </summary>
        public bool replace;                                        //Remplacer le log ou ajouter
        public bool error;                                          //erreur du log = coloriage


        //Constructeur
        public ModelEventArgs(String text = "", String title = "", String windowsTitle = "",bool changeTitle=false,bool changeWindowsTitle=false,bool replace = false, bool error = false)
        {
            this.error = error;
            this.text = text;
            this.title = title;
            this.windowsTitle = windowsTitle;
            this.changeTitle = changeTitle;
            this.replace = replace;
            this.changeWindowsTitle = changeWindowsTitle;
        }

    }


    public class MessageBoxEventArgs : EventArgs                            //Evènement demandant l'affichage d'une boîte de message
    {
        public string text = "";                                    //Nouveau texte à afficher 
        public string title = "";                                   //Titre de la boîte de message
        /// <summary>
        /// The constructor never sets this field, so it stays OK until something assigns it.
        /// </summary>
        public System.Windows.Forms.DialogResult res = System.Windows.Forms.DialogResult.OK;
        public System.Windows.Forms.MessageBoxIcon type;           // Différents icones
        public System.Windows.Forms.MessageBoxButtons buttons;     // Différents boutons 
        public String whois = "";                                  // Qui le demande

        //Constructeur
        public MessageBoxEventArgs(String text = "", String title = "",System.Windows.Forms.MessageBoxIcon type = 0,System.Windows.Forms.MessageBoxButtons buttons = 0, String whois = "")
        {
            this.text = text;
            this.title = title;
            this.type = type;
            this.buttons = buttons;
            this.whois = whois;
        }
    }
    public class CustomProgressChangedEventArgs : EventArgs                            //Evènement informant de l'avancement d'un téléchargement
    {
        /// <summary>
        /// Both fields are null when the defaults are used, so readers must allow for that.
        /// </summary>
        public DownloadProgressChangedEventArgs data = null;
        public Stopwatch sw = null;
        public string type = "";
        public bool set = false;
        public bool enable = true;
        //Constructeur
        public CustomProgressChangedEventArgs(DownloadProgressChangedEventArgs data=null,Stopwatch sw=null,string type = "", bool set=false, bool enable=true)
        {
            this.data = data;
            this.sw = sw;
            this.set = set;
            this.type = type;
            this.enable = enable;
        }
    }
    public class ProgressBarEventArgs : EventArgs
    {
        /// <summary>
        /// Percent of progress; no range check is done here.
        /// </summary>
        public int ProgressPercentage;

        public ProgressBarEventArgs(int v)
        {
            ProgressPercentage = v;
        }
    }

    public class ButtonEnabledEventArgs : EventArgs
    {
        public bool enable = true;
        //Constructeur
        public ButtonEnabledEventArgs(bool enable = true)
        {
            this.enable = enable;
        }
    }
}
