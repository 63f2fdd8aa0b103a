/*
 * Drives the dialog only through IDirectPlanningPluginForm, as the host does: Configurer first,
 * then Afficher, then a read of Configuration. Afficher is modal, so user actions are queued in a
 * claPilote whose timers play them while the dialog runs, and it keeps the text of every message
 * box. xUnit builds a new instance per test, so each test gets its own dialog, which Dispose
 * releases through Supprimer. The connection test serves logins with claServeurSql on a free
 * loopback port.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Interfaces;
using SqlServer;
using VoluSoft.Controls;
using Xunit;

namespace Plugin_DP_DorbeFen_01.Tests
{
    /// <summary>
    /// Le dialogue tel que l'hôte le crée et l'appelle, par son interface.
    /// </summary>
    public class frmConfigPlugin_DorbeFen01_Tests : IDisposable
    {
        /// <summary>
        /// Weeks 4, journal off and development on differ from the defaults checked after a bad XML
        /// (10, on, off), so the fill test can tell values that were read from defaults.
        /// </summary>
        private const string XML_CONFIGURATION =
            "<claXMLConfigPlugin_DorbeFen01><Serveur_Instance>SRV\\INST</Serveur_Instance><Base>Planning</Base>"
            + "<User>jean</User><Password>mdp</Password><nbSemaine>4</nbSemaine><numPlanning>2</numPlanning>"
            + "<DernierTraitement>2026-12-01T06:00:00</DernierTraitement>"
            + "<Journalisation>false</Journalisation><Developpement>true</Developpement></claXMLConfigPlugin_DorbeFen01>";

        private readonly frmConfigPlugin_DorbeFen01 _frmDialogue = new frmConfigPlugin_DorbeFen01();
        /// <summary>
        /// Same object as _frmDialogue: host calls go through the interface, and control checks go
        /// through the form.
        /// </summary>
        private readonly IDirectPlanningPluginForm  _oHote;

        public frmConfigPlugin_DorbeFen01_Tests()
        {
            _oHote = _frmDialogue;
        }

        public void Dispose()
        {
            _oHote.Supprimer();
        }

        /// <summary>
        /// Controle searches the whole control tree and uses Single, so a missing or duplicated
        /// name throws instead of returning null.
        /// </summary>
        private VSTextBox Saisie(string strNom)
        {
            return claPilote.Controle<VSTextBox>(_frmDialogue, strNom);
        }

        private bool Coche(string strNom)
        {
            return claPilote.Controle<VSCheckBox>(_frmDialogue, strNom).Checked;
        }

        private void Cliquer(string strNom)
        {
            claPilote.Controle<Button>(_frmDialogue, strNom).PerformClick();
        }

        [Fact]
        public void Ouvrir_remplit_les_champs_depuis_le_XML()
        {
            claPlugin_DorbeFen01 oPlugin = new claPlugin_DorbeFen01();

            _oHote.Configurer(XML_CONFIGURATION);

            Assert.EndsWith(" : " + oPlugin.Libelle, _frmDialogue.Text);
            Assert.Equal(oPlugin.Description, claPilote.Controle<Label>(_frmDialogue, "lbl_Description").Text);
            Assert.Equal("SRV\\INST", Saisie("txt_Serveur_Instance").BoxText);
            Assert.Equal("Planning", Saisie("txt_Base").BoxText);
            Assert.Equal("jean", Saisie("txt_User").BoxText);
            Assert.Equal("mdp", Saisie("txt_Password").BoxText);
            // Value gives a boxed int only for an Entier box, so this passes only if txt_Etendue
            // is typed Entier and holds 4.
            Assert.Equal(4, Saisie("txt_Etendue").Value);
            Assert.Equal(2, Saisie("txt_numPlanning").Value);
            Assert.False(Coche("chk_Journal"));
            Assert.True(Coche("chk_Developpement"));
        }

        [Fact]
        public void Ouvrir_sur_un_texte_qui_n_est_pas_du_XML_previent_et_prend_les_valeurs_par_defaut()
        {
            // With no steps, the pilot only closes the message box shown for the bad text and
            // records it, which lets Configurer return.
            using (claPilote oPilote = new claPilote())
            {
                _oHote.Configurer("pas du XML");

                Assert.Equal(new[] { "Echec de la déserialisation : pas du XML" }, oPilote.Messages);
            }

            // After the failed read, the fields show the defaults. Planning 0 would itself fail
            // validation.
            Assert.Equal("", Saisie("txt_Serveur_Instance").BoxText);
            Assert.Equal(10, Saisie("txt_Etendue").Value);
            Assert.Equal(0, Saisie("txt_numPlanning").Value);
            Assert.True(Coche("chk_Journal"));
            Assert.False(Coche("chk_Developpement"));
        }

        [Fact]
        public void OK_avec_une_saisie_valide_rend_OK_et_le_XML_de_la_saisie()
        {
            _oHote.Configurer(XML_CONFIGURATION);

            // The step runs on a timer tick, which the dialog's modal loop processes after
            // Afficher starts.
            using (claPilote oPilote = new claPilote(() => { Saisie("txt_Base").Value = "Autre"; Cliquer("btn_Valider"); }))
            {
                Assert.Equal(DialogResult.OK, _oHote.Afficher());
                // No message box means that validation accepted the edited input.
                Assert.Empty(oPilote.Messages);
            }

            // The result is read back with XmlSerializer, so only the values are compared and not
            // the exact text. Base is the only one that changed, and DernierTraitement must
            // survive even though no field shows it.
            XmlSerializer                 oSerialiseur = new XmlSerializer(typeof(claXMLConfigPlugin_DorbeFen01));
            claXMLConfigPlugin_DorbeFen01 oResultat    = (claXMLConfigPlugin_DorbeFen01)oSerialiseur.Deserialize(new StringReader(_oHote.Configuration));

            Assert.Equal("SRV\\INST", oResultat.Serveur_Instance);
            Assert.Equal("Autre", oResultat.Base);
            Assert.Equal("jean", oResultat.User);
            Assert.Equal("mdp", oResultat.Password);
            Assert.Equal(4, oResultat.nbSemaine);
            Assert.Equal(2, oResultat.numPlanning);
            Assert.Equal(new DateTime(2026, 12, 1, 6, 0, 0), oResultat.DernierTraitement);
            Assert.False(oResultat.Journalisation);
            Assert.True(oResultat.Developpement);
        }

        [Fact]
        public void OK_avec_une_saisie_fausse_montre_le_message_du_plugin_et_garde_le_dialogue_ouvert()
        {
            // Read inside the second step, because once Afficher returns the dialog is no longer
            // shown.
            bool bOuvertApresOK = false;

            _oHote.Configurer(XML_CONFIGURATION);

            using (claPilote oPilote = new claPilote(
                () => { Saisie("txt_Serveur_Instance").Value = ""; Cliquer("btn_Valider"); },
                () => { bOuvertApresOK = _frmDialogue.Visible; Cliquer("btn_Annuler"); }))
            {
                Assert.Equal(DialogResult.Cancel, _oHote.Afficher());
                Assert.Equal(new[] { "Le serveur/instance doit être renseigné." }, oPilote.Messages);
            }

            Assert.True(bOuvertApresOK);
            // The exact input string is still there, so an OK that was refused writes nothing.
            Assert.Equal(XML_CONFIGURATION, _oHote.Configuration);
        }

        [Fact]
        public void Annuler_rend_Cancel_sans_changer_la_configuration()
        {
            _oHote.Configurer(XML_CONFIGURATION);

            using (new claPilote(() => { Saisie("txt_Base").Value = "Autre"; Cliquer("btn_Annuler"); }))
            {
                Assert.Equal(DialogResult.Cancel, _oHote.Afficher());
            }

            Assert.Equal(XML_CONFIGURATION, _oHote.Configuration);
        }

        [Fact]
        public void Tester_ouvre_une_connexion_avec_les_valeurs_saisies()
        {
            // Port 0 lets the system choose a free port, read back from LocalEndpoint. Ecouter
            // never returns, so it runs on a background thread that won't keep the process alive.
            TcpListener oEcoute = new TcpListener(IPAddress.Loopback, 0);
            oEcoute.Start();
            new Thread(() => claServeurSql.Ecouter(oEcoute, "jean", "mdp", "Planning")) { IsBackground = true }.Start();

            _oHote.Configurer(XML_CONFIGURATION);

            using (claPilote oPilote = new claPilote(
                () => { Saisie("txt_Serveur_Instance").Value = "127.0.0.1," + ((IPEndPoint)oEcoute.LocalEndpoint).Port; Cliquer("btn_Tester"); },
                () => { Saisie("txt_Password").Value = "faux"; Cliquer("btn_Tester"); },
                () => Cliquer("btn_Annuler")))
            {
                // The returned result is not checked; only the two recorded messages matter.
                _oHote.Afficher();

                // Sous Mono, SqlException.Message répète le texte du serveur : seul son début compte.
                Assert.Equal(2, oPilote.Messages.Count);
                Assert.Equal("La connexion réalisée avec succès", oPilote.Messages[0]);
                Assert.StartsWith("La connexion au serveur a echoué." + Environment.NewLine + "Login failed for user 'jean'.", oPilote.Messages[1]);
            }

        }
    }
}
