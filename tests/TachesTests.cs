/*
 * Runs RenveVel.exe as a whole under mono, one test per task, driving its windows under X the way
 * a user would and checking the files left in the app folder and the workspace. Window titles are
 * matched as regular expressions. A local Serveur provides the update set when one is needed.
 * Appli(version) writes a cfg whose workspace is Travail, so each path the scripts write under
 * C:\local lands in Travail.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace RenveVel.Tests
{
    /// <summary>
    /// Un test court par tâche, à travers RenveVel.exe tel que Program l'assemble, piloté sous X
    /// </summary>
    public class TachesTests
    {
        [Fact]
        public void Demarrage_AfficheTitreEtMessage_OuLErreurDuCfg()
        {
            // The message uses {ANNEE} in capitals, and the window text still shows 2026, so
            // placeholder names match whatever their case.
            using (Appli appli = new Appli("1.00", message: "Bienvenue {Titre} {ANNEE}"))
            {
                appli.Lancer();
                Assert.NotNull(appli.Fenetre("^TALNOREX version 1.00$"));
                Assert.Contains("Bienvenue TALNOREX 2026", appli.LireMain());
            }
            // With no version, Appli writes no cfg at all, which must produce the "Fichier
            // introuvable" box.
            using (Appli appli = new Appli())
            {
                appli.Lancer();
                Assert.Contains("Fichier introuvable", appli.Lire("^Erreur$"));
            }
            using (Appli appli = new Appli())
            {
                // A cfg with an unclosed Version tag must give the configuration error and not the
                // missing-file message.
                File.WriteAllText(appli.CheminCfg, "<Script><Version>1.00</Script>");
                appli.Lancer();
                string texte = appli.Lire("^Erreur$");
                Assert.Contains("Erreur dans le fichier de configuration cfg", texte);
                Assert.DoesNotContain("introuvable", texte);
            }
        }

        [Fact]
        public void PremierDemarrage_CreeLeRaccourciSurLeBureau()
        {
            using (Appli appli = new Appli("1.00", temp: "C:\\local\\"))
            {
                // HOME is Travail, so the desktop searched for is Travail/Desktop. It is created
                // first so the shortcut has a place to go.
                string bureau = Path.Combine(appli.Travail, "Desktop");
                Directory.CreateDirectory(bureau);
                appli.Lancer();
                string lien = Path.Combine(bureau, "RenveVel.lnk");
                Assert.True(Outils.Attendre(() => File.Exists(lien)));
                // WshShortcut.Save writes a text file naming TargetPath, which must be the exe in
                // the app copy.
                Assert.Contains("TargetPath=" + appli.Dossier + "RenveVel.exe", File.ReadAllText(lien));
            }
        }

        [Fact]
        public void Verification_DitAJour_PuisProposeLaVersionPlusRecente()
        {
            using (Serveur serveur = new Serveur())
            using (Appli appli = new Appli("1.01", serveur.Url + "RenveVel.maj"))
            {
                appli.Lancer();
                appli.Cliquer("^Mise .+ jour$");
                Assert.True(Outils.Attendre(() => appli.LireMain().Contains("TALNOREX est à jour")));
                // Checking for updates must not leave the downloaded .maj in the app folder.
                Assert.False(File.Exists(appli.Dossier + "RenveVel.maj"));

                File.WriteAllText(serveur.Dossier + "RenveVel.maj", File.ReadAllText(serveur.Dossier + "RenveVel.maj").Replace("1.01", "1.02"));
                appli.Cliquer("^Mise .+ jour$");
                // The proposal dialog's title carries the new version, and its text names the
                // tools at 1.02.
                Assert.Contains("Outils TALNOREX 1.02", appli.Lire("Mise .+ jour  1.02"));
            }
        }

        [Fact]
        public void Installation_ExecuteLeTduDansLOrdre_EtReecritLeCfg()
        {
            using (Serveur serveur = new Serveur())
            using (Appli appli = new Appli("1.00", serveur.Url + "RenveVel.maj"))
            {
                appli.Lancer();
                appli.Cliquer("^Mise .+ jour$");
                appli.Cliquer("^Yes$");
                // Installation is done once the cfg says 1.01 and no .maj or .tdu is left in the
                // app folder.
                Assert.True(Outils.Attendre(() => File.ReadAllText(appli.CheminCfg).Contains("<Version>1.01</Version>")
                                                  && !Directory.GetFiles(appli.Dossier).Any(f => f.EndsWith(".maj") || f.EndsWith(".tdu"))));
                // The cfg address is rewritten to point to the next version's update file.
                Assert.Contains("<Adresse>" + serveur.Url + "RenveVel-1.01.maj</Adresse>", File.ReadAllText(appli.CheminCfg));
                Assert.Equal(new[] { "LISEZMOI.txt", "version.txt" }, Directory.GetFiles(appli.Travail + "Outils").Select(Path.GetFileName).OrderBy(n => n));

                string main = appli.LireMain();
                // Index -1 would fail the range, so the installed line must exist and come before
                // the end line.
                Assert.InRange(main.IndexOf("Outils TALNOREX 1.01 installés"), 0, main.IndexOf("Fin de la Mise à jour"));
                string log = appli.LireLog();
                // Each step's position in the log is looked up; a missing step gives -1.
                int[] etapes = new[] { "Creation du dossier", "Téléchargement de : " + serveur.Url + "Outils.zip", "Extraction du fichier",
                                       "Execution de la commande", "Suppression de", "Fin de la Mise à jour" }.Select(e => log.IndexOf(e)).ToArray();
                Assert.DoesNotContain(-1, etapes);
                // Positions already in ascending order show that the steps ran in the listed
                // order.
                Assert.Equal(etapes.OrderBy(i => i), etapes);
            }
        }

        [Fact]
        public void ForceMaJ_ReinstalleDepuisLaVersionZero()
        {
            // The cfg already says 1.01 and points to RenveVel-1.01.maj.
            using (Serveur serveur = new Serveur())
            using (Appli appli = new Appli("1.01", serveur.Url + "RenveVel-1.01.maj"))
            {
                appli.Lancer();
                appli.Cliquer("^Force MaJ$");
                // Force MaJ first shows version 0.00, and accepting then installs back up to 1.01.
                Assert.NotNull(appli.Fenetre("^TALNOREX version 0.00$"));
                appli.Cliquer("^Yes$");
                Assert.NotNull(appli.Fenetre("^TALNOREX version 1.01$"));
                Assert.True(Outils.Attendre(() => File.Exists(appli.Travail + "Outils/version.txt")));
            }
        }

        [Fact]
        public void LigneDeCommande_VerifieInstalleEtSeFerme()
        {
            using (Serveur serveur = new Serveur())
            using (Appli appli = new Appli("1.00", serveur.Url + "RenveVel.maj"))
            {
                // Any argument starts command-line mode, which checks, installs and exits without
                // user input.
                appli.Lancer("auto");
                Assert.True(appli.Process.WaitForExit(60000));
                Assert.Contains("<Version>1.01</Version>", File.ReadAllText(appli.CheminCfg));
                Assert.True(File.Exists(appli.Travail + "Outils/LISEZMOI.txt"));
            }
        }

        [Fact]
        public void Fermer_QuitteAuRepos_EtDemandeConfirmationPendantLaMiseAJour()
        {
            using (Appli appli = new Appli("1.00"))
            {
                appli.Lancer();
                // With no update running, Fermer quits at once.
                appli.Cliquer("^Fermer$");
                Assert.True(appli.Process.WaitForExit(10000));
            }
            using (Serveur serveur = new Serveur())
            using (Appli appli = new Appli("1.00", serveur.Url + "RenveVel.maj"))
            {
                string tdu = serveur.Dossier + "Outils-1.01.tdu";
                // The echo command becomes a 30-second sleep, which keeps the update running while
                // closing is tried.
                File.WriteAllText(tdu, File.ReadAllText(tdu).Replace("echo 1.01 > C:\\local\\Outils/version.txt", "sleep 30"));
                appli.Lancer();
                appli.Cliquer("^Mise .+ jour$");
                appli.Cliquer("^Yes$");
                // LISEZMOI.txt shows the installation has started.
                Assert.True(Outils.Attendre(() => File.Exists(appli.Travail + "Outils/LISEZMOI.txt")));
                appli.Cliquer("^Fermer$");
                Assert.NotNull(appli.Fenetre("^Confirmation$"));
                appli.Cliquer("^No$");
                // After No, the process must still be running 2 seconds later.
                Assert.False(appli.Process.WaitForExit(2000));
                appli.Cliquer("^Fermer$");
                appli.Cliquer("^Yes$");
                Assert.True(appli.Process.WaitForExit(10000));
                // A close confirmed during the update must still end with exit code 0.
                Assert.Equal(0, appli.Process.ExitCode);
            }
        }

        [Fact]
        public void Assistance_SOuvre_EtSeRouvreApresFermeture()
        {
            using (Appli appli = new Appli("1.00"))
            {
                appli.Lancer();
                appli.Cliquer("^Assistance$");
                Assert.True(Outils.Attendre(() => appli.FenetresPrincipales().Contains("Assistance")));
                // wmctrl closes the window as a user would; OnFormClosing hides the form instead
                // of disposing it, so it can be shown again.
                Outils.Executer("wmctrl", "-c Assistance");
                Assert.True(Outils.Attendre(() => !appli.FenetresPrincipales().Contains("Assistance")));
                appli.Cliquer("^Assistance$");
                Assert.True(Outils.Attendre(() => appli.FenetresPrincipales().Contains("Assistance")));
            }
        }
    }
}
