using System;
using System.Windows.Forms;

namespace RenveVel
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée de l'assistant: tout argument le lance en mode ligne de commande
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            bool commandLine = args.Length > 0;
            Application.EnableVisualStyles();
            UpdateForm view = new UpdateForm();
            UpdateModel model = new UpdateModel();
            new UpdateController(view, model, commandLine);
            Application.Run(view);
        }
    }
}
