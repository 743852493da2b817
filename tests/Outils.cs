using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace RenveVel.Tests
{
    /// <summary>
    /// Dossiers temporaires, dossier stubs/ du dépôt et attente d'une condition
    /// </summary>
    static class Outils
    {
        public static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));

        public static string NouveauDossier()
        {
            string dossier = Path.Combine(Path.GetTempPath(), "renvevel-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dossier);
            return dossier;
        }

        public static bool Attendre(Func<bool> condition, int secondes = 30)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.Elapsed.TotalSeconds > secondes) return false;
                Thread.Sleep(200);
            }
            return true;
        }

        public static string Executer(string programme, string arguments)
        {
            ProcessStartInfo psi = new ProcessStartInfo(programme, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process p = Process.Start(psi))
            {
                string sortie = p.StandardOutput.ReadToEnd();
                p.WaitForExit(10000);
                return sortie;
            }
        }
    }

    /// <summary>
    /// Serveur de mise à jour local : HttpListener sur 127.0.0.1 qui sert les fichiers d'un dossier (d'abord le jeu de stubs/serveur),
    /// 404 pour un fichier absent, 500 au GET d'un fichier ".panne"
    /// </summary>
    sealed class Serveur : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string Dossier = Outils.NouveauDossier();
        public readonly string Url;

        public Serveur()
        {
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)libre.LocalEndpoint).Port + "/";
            libre.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Servir) { IsBackground = true }.Start();
            // Le jeu de mise à jour de stubs/serveur, ses adresses pointées sur ce serveur
            foreach (string f in Directory.GetFiles(Path.Combine(Outils.Stubs, "serveur")))
            {
                string cible = Path.Combine(Dossier, Path.GetFileName(f));
                if (f.EndsWith(".zip")) File.Copy(f, cible, true);
                else File.WriteAllText(cible, File.ReadAllText(f).Replace("http://localhost:8080/", Url));
            }
        }

        private void Servir()
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try { c = listener.GetContext(); } catch { return; }
                string f = Path.Combine(Dossier, c.Request.Url.AbsolutePath.TrimStart('/'));
                if (!File.Exists(f) || (f.EndsWith(".panne") && c.Request.HttpMethod == "GET"))
                {
                    c.Response.StatusCode = File.Exists(f) ? 500 : 404;
                }
                else
                {
                    byte[] data = File.ReadAllBytes(f);
                    c.Response.ContentLength64 = data.Length;
                    if (c.Request.HttpMethod != "HEAD") c.Response.OutputStream.Write(data, 0, data.Length);
                }
                c.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>
    /// RenveVel.exe lancé sous mono dans une copie de son dossier, avec son propre cfg, et piloté
    /// sous X comme par un utilisateur (xdotool, xsel, wmctrl)
    /// </summary>
    sealed class Appli : IDisposable
    {
        public readonly string Dossier = Outils.NouveauDossier();
        public readonly string Travail = Outils.NouveauDossier();
        public Process Process;

        /// <summary>
        /// Copie de l'exe et de ses bibliothèques ; avec une version, un cfg du modèle livré dont
        /// l'espace de travail est Travail
        /// </summary>
        public Appli(string version = null, string adresse = "http://localhost/RenveVel.maj", string temp = null, string message = "Bienvenue dans l'assistant de mise à jour de {Titre} {Annee}")
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string f in Directory.GetFiles(bin))
            {
                string nom = Path.GetFileName(f);
                if (nom == "RenveVel.exe" || nom == "DotNetZip.dll" || nom.StartsWith("System."))
                    File.Copy(f, Path.Combine(Dossier, nom));
            }
            if (version != null) File.WriteAllText(CheminCfg, Cfg(version, adresse, temp ?? Travail, message));
        }

        public string CheminCfg { get { return Dossier + "RenveVel.cfg"; } }

        public static string Cfg(string version, string adresse, string temp, string message = "")
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Script>\n  <Config>RenveVel</Config>\n  <Version>" + version + "</Version>\n  <Adresse>" + adresse
                + "</Adresse>\n  <Titre>TALNOREX</Titre>\n  <Annee>2026</Annee>\n  <Message>" + message + "</Message>\n  <Temp>" + temp + "</Temp>\n</Script>\n";
        }

        public void Lancer(string arguments = "")
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "RenveVel.exe " + arguments) { WorkingDirectory = Dossier, UseShellExecute = false };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["PATH"] = Outils.Stubs + ":" + Environment.GetEnvironmentVariable("PATH");
            psi.EnvironmentVariables["HOME"] = Travail;
            psi.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            Process = Process.Start(psi);
        }

        /// <summary>
        /// Identifiant X de la première fenêtre visible dont le nom suit le motif, ou null après l'attente
        /// </summary>
        public string Fenetre(string motif, int secondes = 30)
        {
            string id = null;
            Outils.Attendre(() => (id = Outils.Executer("xdotool", "search --onlyvisible --name \"" + motif + "\"").Split('\n')[0].Trim()) != "", secondes);
            return id == "" ? null : id;
        }

        public void Cliquer(string motif, int x = 10, int y = 10)
        {
            string id = Fenetre(motif);
            Xunit.Assert.NotNull(id);
            Outils.Executer("xdotool", "mousemove --window " + id + " " + x + " " + y + " click 1");
        }

        /// <summary>
        /// Texte d'une fenêtre (boîte de message, zone de texte) copié par Ctrl+A Ctrl+C et lu dans le presse-papiers
        /// </summary>
        public string Lire(string motif, int x = 30, int y = 20)
        {
            string texte = "";
            Outils.Executer("xsel", "--clipboard --clear");
            Outils.Attendre(() =>
            {
                Cliquer(motif, x, y);
                Thread.Sleep(300);
                Outils.Executer("xdotool", "key ctrl+a ctrl+c");
                Thread.Sleep(300);
                return (texte = Outils.Executer("xsel", "--clipboard --output")) != "";
            }, 10);
            return texte;
        }

        /// <summary>
        /// Texte de l'onglet Main, ou de l'onglet Log après un clic sur son titre
        /// </summary>
        public string LireMain() { return Lire("^Main$", 50, 50); }

        public string LireLog()
        {
            Cliquer("^Main$", 60, -10);
            return Lire("^Log$", 50, 50);
        }

        public string FenetresPrincipales() { return Outils.Executer("wmctrl", "-l"); }

        public void Dispose()
        {
            if (Process != null && !Process.HasExited) Process.Kill();
            Process?.WaitForExit(5000);
            Directory.Delete(Dossier, true);
            Directory.Delete(Travail, true);
        }
    }
}
