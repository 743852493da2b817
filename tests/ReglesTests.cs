/*
 * Tests the parsers directly, without the window, each in its own temporary folder that xUnit
 * gives a fresh instance per test and that Dispose deletes. Download failures come from a local
 * Serveur, and scripts are written by hand and loaded through the Tdu helper. The cfg used in each
 * test names that same folder as its workspace, so every file a parser creates or deletes stays
 * inside it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace RenveVel.Tests
{
    /// <summary>
    /// Règles et chemins d'erreur des analyseurs sur lesquels reposent les tâches
    /// </summary>
    public class ReglesTests : IDisposable
    {
        private readonly string dossier = Outils.NouveauDossier();

        public void Dispose()
        {
            Directory.Delete(dossier, true);
        }

        /// <summary>
        /// The script body is wrapped in a Script root and saved as a.tdu. The parser is built for
        /// the name "a" with extension "tdu" and then loaded.
        /// </summary>
        private TDU_XMLParser Tdu(string script)
        {
            File.WriteAllText(dossier + "a.tdu", "<Script>" + script + "</Script>");
            TDU_XMLParser tdu = new TDU_XMLParser("a", dossier, "tdu");
            tdu.LoadXml(dossier);
            return tdu;
        }

        [Fact]
        public void Telechargement_FichierAbsentOuEnPanne_LeveLErreurSansLaisserDeFichier()
        {
            using (Serveur serveur = new Serveur())
            {
                // The file exists, so a GET on it gets a 500 from Serveur; "absent.maj" does not
                // exist and gets a 404.
                File.WriteAllText(serveur.Dossier + "RenveVel.panne", "<Script/>");
                // Each case pairs the requested file with the text expected in the exception
                // message: a 404 gives "Fichier inaccessible", a 500 gives "lors du
                // téléchargement".
                foreach (string[] cas in new[] { new[] { "absent.maj", "Fichier inaccessible" }, new[] { "RenveVel.panne", "lors du téléchargement" } })
                {
                    string fichier = cas[0];
                    File.WriteAllText(dossier + "RenveVel.cfg", Appli.Cfg("1.00", serveur.Url + fichier, dossier));
                    CFG_XMLParser cfg = new CFG_XMLParser("RenveVel", dossier, "cfg");
                    cfg.LoadXml();
                    cfg.parse();
                    Assert.Contains(cas[1], Assert.ThrowsAny<Exception>(() => cfg.execute()).Message);
                    // A failed download must leave no partial RenveVel.maj in the workspace.
                    Assert.False(File.Exists(dossier + "RenveVel.maj"));
                }
            }
        }

        [Fact]
        public void BaliseInconnue_DansTduEtMaj_RefuseLeFichier()
        {
            // The valid Mkdir does not save the script: one unknown tag such as Copy makes parse
            // return false.
            Assert.False(Tdu("<Mkdir>C:\\local\\d</Mkdir><Copy>x</Copy>").parse());
            // The unknown tag is tried both nested inside a MaJ entry and directly under the root.
            foreach (string maj in new[] { "<MaJ Version=\"1.01\"><Description>d</Description><Auteur>x</Auteur></MaJ>", "<Auteur>x</Auteur>" })
            {
                File.WriteAllText(dossier + "a.maj", "<Script>" + maj + "</Script>");
                MAJ_XMLParser parser = new MAJ_XMLParser("a", dossier, "maj");
                parser.LoadXml();
                Assert.False(parser.parse());
                parser.Dispose();
            }
        }

        [Fact]
        public void Remove_SupprimeLeFichier_EtVideLeDossier_DuWorkspace()
        {
            Directory.CreateDirectory(dossier + "d/s");
            File.WriteAllText(dossier + "f.txt", "");
            File.WriteAllText(dossier + "d/g.txt", "");
            // Both prefixes, in different letter case, map to the workspace folder, as getRM(0)[1]
            // shows with dossier + "f.txt".
            TDU_XMLParser tdu = Tdu("<Remove Type=\"File\">c:\\LOCAL\\f.txt</Remove><Remove Type=\"Directory\">C:\\local\\d</Remove>");
            Assert.True(tdu.parse());
            Assert.Equal(dossier + "f.txt", tdu.getRM(0)[1]);
            tdu.execute();
            Assert.False(File.Exists(dossier + "f.txt"));
            // The directory still exists, so GetFileSystemEntries does not throw, but it must be
            // empty, subfolder "s" included.
            Assert.Empty(Directory.GetFileSystemEntries(dossier + "d"));
        }

        [Fact]
        public void Execute_SeulWaitLitStderr_EtLeveLErreurDeCommande()
        {
            // The repository's stubs folder is put first on PATH for the commands run by Execute.
            Environment.SetEnvironmentVariable("PATH", Outils.Stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            TDU_XMLParser tdu = Tdu("<Execute Type=\"None\">ls " + dossier + "absent</Execute>");
            tdu.parse();
            // Type None does not wait, so the failing ls still lets execute return true.
            Assert.True(tdu.execute());
            tdu = Tdu("<Execute Type=\"Wait\">ls " + dossier + "absent</Execute>");
            tdu.parse();
            Assert.Contains("execution de la commande", Assert.ThrowsAny<Exception>(() => tdu.execute()).Message);
        }

        [Fact]
        public void VersionDuCfg_LueEtEcriteEnCultureInvariante()
        {
            // fr-FR writes decimals with a comma. The culture is restored in finally because the
            // thread is shared by tests that run one at a time.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                File.WriteAllText(dossier + "RenveVel.cfg", Appli.Cfg("1.01", "http://localhost/a.maj", dossier));
                CFG_XMLParser cfg = new CFG_XMLParser("RenveVel", dossier, "cfg");
                cfg.LoadXml();
                cfg.parse();
                // "1.01" must be read as 1.01 despite the comma culture, and 1.02 must be written
                // back with a dot.
                Assert.Equal(1.01, cfg.getVersion());
                cfg.setVersion(1.02);
                cfg.write();
                Assert.Contains("<Version>1.02</Version>", File.ReadAllText(dossier + "RenveVel.cfg"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
