/*
 * Windows Forms dialog that edits the plugin's XML configuration for a host through
 * IDirectPlanningPluginForm. The host passes the XML to Configurer, then calls Afficher to show
 * the dialog. After an OK result it reads Configuration back, and Supprimer disposes the form.
 * Data flows from the XML string into _oXML_Origine and from there into the controls. On OK, the
 * controls are copied into a fresh _oXML_Modifie, the plugin checks it, and it is serialized back
 * into Configuration. The Tester button is separate: it opens and closes a SQL Server connection
 * built from whatever is currently typed in the boxes.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using VoluSoft.Controls;
using VoluSoft.Kernel;
using Interfaces;

namespace Plugin_DP_DorbeFen_01
{
    /// <summary>
    /// Permet le saisie de la configuration du plugin pour le planning.
    /// </summary>
    public class frmConfigPlugin_DorbeFen01 : Form, IDirectPlanningPluginForm
    {
        #region Variables globales

        /// <summary>
        /// Holds the XML given to Configurer. It is replaced by the re-serialized settings only
        /// when OK passes validation.
        /// </summary>
        private string _strConfiguration;

        private claPlugin_DorbeFen01 _oPlugin;
        /// <summary>
        /// Settings as loaded. If deserialization throws, this is a default-valued object instead.
        /// </summary>
        private claXMLConfigPlugin_DorbeFen01 _oXML_Origine;
        /// <summary>
        /// Rebuilt from the controls on every OK click. This object, not _oXML_Origine, is what
        /// gets serialized.
        /// </summary>
        private claXMLConfigPlugin_DorbeFen01 _oXML_Modifie;
        /// <summary>
        /// Message of the last failed connection test, shown by btn_Tester_Click. It is read only
        /// after a failure.
        /// </summary>
        private string _strMessageConnexion;

        #endregion

        #region Contrôles

        private IContainer components;
        internal Label lbl_Description;
        internal VSTextBox txt_Serveur_Instance;
        internal VSTextBox txt_Base;
        internal VSTextBox txt_User;
        internal VSTextBox txt_Password;
        internal Button btn_Annuler;
        internal Button btn_Valider;
        internal Button btn_Tester;
        internal VSTextBox txt_Etendue;
        private VSCheckBox chk_Journal;
        private VSCheckBox chk_Developpement;
        internal VSTextBox txt_numPlanning;

        #endregion

        #region Properties

        public string Configuration
        {
            get { return _strConfiguration; }
            set { _strConfiguration = value; }
        }

        #endregion

        #region Constructeur

        public frmConfigPlugin_DorbeFen01()
        {
            InitializeComponent();

            // Supplies the title suffix, the description text and the validation applied on OK.
            _oPlugin = new claPlugin_DorbeFen01();
            _strMessageConnexion = string.Empty;
        }

        #endregion

        #region Interface

        /// <summary>
        /// Initialise la fenêtre de configuration du plugin sur trois points :
        ///  Titre (constante)
        ///  Description
        ///  Remplissage des contrôles
        /// </summary>
        /// <param name="Config">Configuration XML à traiter</param>
        public void Configurer(string Config)
        {
            // Stored first because Formulaire_Saisie_Charger reads it back through the
            // Configuration property.
            _strConfiguration = Config;

            // Titre de la fenetre
            Text = Text + " : " + _oPlugin.Libelle;

            // Description
            lbl_Description.Text = _oPlugin.Description;

            // Initialise le formulaire
            Formulaire_Saisie_Initialiser();
            Formulaire_Saisie_Charger();
        }

        public DialogResult Afficher()
        {
            // Runs modally. The result is whatever the OK or Cancel handler set, or Cancel if the
            // window is closed another way.
            return ShowDialog();
        }

        public void Supprimer()
        {
            Dispose();
        }

        #endregion

        #region Gestion de la saisie
        /// <summary>
        /// Initialisation de la saisie
        /// </summary>
        private void Formulaire_Saisie_Initialiser()
        {

        }

        /// <summary>
        /// Charge le formulaire de saisie en fonction de la configuration.
        /// </summary>
        private void Formulaire_Saisie_Charger()
        {
            // XmlStream
            claXmlStream oXml = new claXmlStream();

            // Création d'un objet vide
            _oXML_Origine = new claXMLConfigPlugin_DorbeFen01();

            // On a parse failure, defaults still fill the controls, and the raw XML is shown to
            // the user.
            try
            {
                // Deserialiser takes a ref object, so the typed instance is passed as object and
                // cast back afterwards.
                object oConfiguration = _oXML_Origine;
                oXml.Deserialiser(Configuration, ref oConfiguration);
                _oXML_Origine = (claXMLConfigPlugin_DorbeFen01)oConfiguration;
            }
            catch
            {
                _oXML_Origine = new claXMLConfigPlugin_DorbeFen01();
                MessageBox.Show("Echec de la déserialisation : " + Configuration);
            }

            // Extraction de la connexion.
            txt_Serveur_Instance.Value  = _oXML_Origine.Serveur_Instance;
            txt_Base.Value              = _oXML_Origine.Base;
            txt_User.Value              = _oXML_Origine.User;
            txt_Password.Value          = _oXML_Origine.Password;

            // Nb de semaines pour lesquelles les taches sont évaluées
            txt_Etendue.Value = _oXML_Origine.nbSemaine;

            chk_Journal.Checked = _oXML_Origine.Journalisation;
            chk_Developpement.Checked = _oXML_Origine.Developpement;

            // Planning qui est a consulter
            txt_numPlanning.Value = _oXML_Origine.numPlanning;
        }

        /// <summary>
        /// Returns false without touching Configuration, so a rejected input leaves the previous
        /// XML in place and the dialog open.
        /// </summary>
        private bool Formulaire_Saisie_Enregistrer()
        {
            // Controler la saisie
            if (!Formulaire_Controler_Saisie())
            {
                return false;
            }

            // XmlStream
            claXmlStream xmlStream = new claXmlStream();

            // Serialisation de l'objet
            Configuration = xmlStream.Serialiser(_oXML_Modifie);

            return true;
        }

        /// <summary>
        /// Controle de la saisie des différentes valeurs du formulaire.
        /// </summary>
        /// <returns></returns>
        private bool Formulaire_Controler_Saisie()
        {
            // Contrôle l'objet Xml
            _oXML_Modifie = new claXMLConfigPlugin_DorbeFen01();

            // Remplir l'objet Xml.
            _oXML_Modifie.Serveur_Instance  = txt_Serveur_Instance.BoxText;
            _oXML_Modifie.User              = txt_User.BoxText;
            _oXML_Modifie.Base              = txt_Base.BoxText;
            _oXML_Modifie.Password          = txt_Password.BoxText;
            // Value is cast back to int for the two integer boxes.
            _oXML_Modifie.nbSemaine         = (int)txt_Etendue.Value;
            _oXML_Modifie.Journalisation    = chk_Journal.Checked;
            _oXML_Modifie.Developpement     = chk_Developpement.Checked;
            _oXML_Modifie.numPlanning       = (int)txt_numPlanning.Value;
            _oXML_Modifie.DernierTraitement = _oXML_Origine.DernierTraitement;

            // The check runs on a new object built from the controls. DernierTraitement is not
            // edited here, so it is carried over from the loaded settings.
            if (!_oPlugin.Controler_Configuration(_oXML_Modifie))
            {
                // Message d'alerte.
                if (string.IsNullOrWhiteSpace(_oPlugin.Message))
                {
                    // Used when the plugin leaves Message empty or whitespace, so the user always
                    // sees some error text.
                    MessageBox.Show(this, "Echec du controle de saisie", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(this, _oPlugin.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                return false;
            }

            return true;
        }

        private bool Formulaire_Controler_Connexion()
        {
            // Uses the live box text, not saved settings, so unsaved edits can be tested. The
            // builder handles quoting of special characters in each value.
            SqlConnectionStringBuilder sqlBuilder  = new SqlConnectionStringBuilder();
            SqlConnection              sqlConnexion = new SqlConnection();

            sqlBuilder.DataSource     = txt_Serveur_Instance.BoxText;
            sqlBuilder.InitialCatalog = txt_Base.BoxText;
            sqlBuilder.UserID         = txt_User.BoxText;
            sqlBuilder.Password       = txt_Password.BoxText;

            sqlConnexion.ConnectionString = sqlBuilder.ConnectionString;

            // Opening then closing is the whole test. Any exception, including a bad server name,
            // becomes false with its message kept for display.
            try
            {
                // Ouverture de la connexion SQL
                sqlConnexion.Open();

                //  Fermeture de la connexion SQL
                sqlConnexion.Close();
            }
            catch (Exception exErreur)
            {
                _strMessageConnexion = exErreur.Message;
                return false;
            }

            return true;

        }
        /// <summary>
        /// Lance l'enregistrement pour la validation du formulaire
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Valider_Click(object sender, EventArgs e)
        {
            // On failure the form stays open and the check has already shown its message. Only a
            // passing check sets OK and closes.
            if (this.Formulaire_Saisie_Enregistrer())
            {
                DialogResult = DialogResult.OK;         // Permet de traiter l'information !
                Close();
            }
        }

        /// <summary>
        /// Abandonne la saisie
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Annuler_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;     // Permet de ne pas traiter l'information
            Close();
        }

        /// <summary>
        /// Independent of OK: a passing test does not save anything, and a failing test does not
        /// block saving.
        /// </summary>
        private void btn_Tester_Click(object sender, EventArgs e)
        {
            if (!Formulaire_Controler_Connexion())
            {
                MessageBox.Show("La connexion au serveur a echoué." + Environment.NewLine + _strMessageConnexion);
                return;
            }

            MessageBox.Show("La connexion réalisée avec succès");
        }
        #endregion

        #region Designer

        /// <summary>
        /// Releases designer components before the base form's own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The label's placeholder text is overwritten in Configurer, and the
        /// password box masks input with '*'.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbl_Description = new Label();
            this.txt_Serveur_Instance = new VSTextBox();
            this.txt_Base = new VSTextBox();
            this.txt_User = new VSTextBox();
            this.txt_Password = new VSTextBox();
            this.btn_Annuler = new Button();
            this.btn_Valider = new Button();
            this.btn_Tester = new Button();
            this.txt_Etendue = new VSTextBox();
            this.chk_Journal = new VSCheckBox();
            this.chk_Developpement = new VSCheckBox();
            this.txt_numPlanning = new VSTextBox();
            this.SuspendLayout();
            //
            // lbl_Description
            //
            this.lbl_Description.AutoSize = true;
            this.lbl_Description.ForeColor = Color.Blue;
            this.lbl_Description.Location = new Point(33, 29);
            this.lbl_Description.Name = "lbl_Description";
            this.lbl_Description.Size = new Size(22, 13);
            this.lbl_Description.TabIndex = 1;
            this.lbl_Description.Text = "xxx";
            //
            // txt_Serveur_Instance
            //
            this.txt_Serveur_Instance.Autoscaling = true;
            this.txt_Serveur_Instance.BoxLeft = 150;
            this.txt_Serveur_Instance.BoxWidth = 577;
            this.txt_Serveur_Instance.LabelFont = new Font("Microsoft Sans Serif", 8.25F);
            this.txt_Serveur_Instance.LabelText = "Serveur/instance";
            this.txt_Serveur_Instance.LabelUnderLine = false;
            this.txt_Serveur_Instance.Location = new Point(36, 58);
            this.txt_Serveur_Instance.MinValue = int.MinValue;
            this.txt_Serveur_Instance.Name = "txt_Serveur_Instance";
            this.txt_Serveur_Instance.ShowTooltipOnText = true;
            this.txt_Serveur_Instance.Size = new Size(334, 20);
            this.txt_Serveur_Instance.TabIndex = 5;
            this.txt_Serveur_Instance.ToolTipLButton = "";
            this.txt_Serveur_Instance.ToolTipRButton = "";
            this.txt_Serveur_Instance.ToolTipRButton2 = "";
            //
            // txt_Base
            //
            this.txt_Base.Autoscaling = true;
            this.txt_Base.BoxLeft = 150;
            this.txt_Base.BoxWidth = 577;
            this.txt_Base.LabelFont = new Font("Microsoft Sans Serif", 8.25F);
            this.txt_Base.LabelText = "Base de données";
            this.txt_Base.LabelUnderLine = false;
            this.txt_Base.Location = new Point(36, 84);
            this.txt_Base.MinValue = int.MinValue;
            this.txt_Base.Name = "txt_Base";
            this.txt_Base.ShowTooltipOnText = true;
            this.txt_Base.Size = new Size(334, 20);
            this.txt_Base.TabIndex = 6;
            this.txt_Base.ToolTipLButton = "";
            this.txt_Base.ToolTipRButton = "";
            this.txt_Base.ToolTipRButton2 = "";
            //
            // txt_User
            //
            this.txt_User.Autoscaling = true;
            this.txt_User.BoxLeft = 150;
            this.txt_User.BoxWidth = 577;
            this.txt_User.LabelFont = new Font("Microsoft Sans Serif", 8.25F);
            this.txt_User.LabelText = "Utilisateur";
            this.txt_User.LabelUnderLine = false;
            this.txt_User.Location = new Point(36, 110);
            this.txt_User.MinValue = int.MinValue;
            this.txt_User.Name = "txt_User";
            this.txt_User.ShowTooltipOnText = true;
            this.txt_User.Size = new Size(334, 20);
            this.txt_User.TabIndex = 7;
            this.txt_User.ToolTipLButton = "";
            this.txt_User.ToolTipRButton = "";
            this.txt_User.ToolTipRButton2 = "";
            //
            // txt_Password
            //
            this.txt_Password.Autoscaling = true;
            this.txt_Password.BoxLeft = 150;
            this.txt_Password.BoxWidth = 577;
            this.txt_Password.LabelFont = new Font("Microsoft Sans Serif", 8.25F);
            this.txt_Password.LabelText = "Mot de passe";
            this.txt_Password.LabelUnderLine = false;
            this.txt_Password.Location = new Point(36, 136);
            this.txt_Password.MinValue = int.MinValue;
            this.txt_Password.Name = "txt_Password";
            this.txt_Password.PasswordChar = '*';
            this.txt_Password.ShowTooltipOnText = true;
            this.txt_Password.Size = new Size(334, 20);
            this.txt_Password.TabIndex = 8;
            this.txt_Password.ToolTipLButton = "";
            this.txt_Password.ToolTipRButton = "";
            this.txt_Password.ToolTipRButton2 = "";
            //
            // btn_Annuler
            //
            this.btn_Annuler.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btn_Annuler.Location = new Point(442, 274);
            this.btn_Annuler.Name = "btn_Annuler";
            this.btn_Annuler.Size = new Size(87, 23);
            this.btn_Annuler.TabIndex = 11;
            this.btn_Annuler.Text = "Annuler";
            this.btn_Annuler.UseVisualStyleBackColor = true;
            this.btn_Annuler.Click += new EventHandler(this.btn_Annuler_Click);
            //
            // btn_Valider
            //
            this.btn_Valider.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btn_Valider.Location = new Point(328, 274);
            this.btn_Valider.Name = "btn_Valider";
            this.btn_Valider.Size = new Size(92, 23);
            this.btn_Valider.TabIndex = 10;
            this.btn_Valider.Text = "OK";
            this.btn_Valider.UseVisualStyleBackColor = true;
            this.btn_Valider.Click += new EventHandler(this.btn_Valider_Click);
            //
            // btn_Tester
            //
            this.btn_Tester.Location = new Point(436, 133);
            this.btn_Tester.Name = "btn_Tester";
            this.btn_Tester.Size = new Size(92, 23);
            this.btn_Tester.TabIndex = 12;
            this.btn_Tester.Text = "Tester";
            this.btn_Tester.UseVisualStyleBackColor = true;
            this.btn_Tester.Click += new EventHandler(this.btn_Tester_Click);
            //
            // txt_Etendue
            //
            this.txt_Etendue.Autoscaling = true;
            this.txt_Etendue.BoxDataType = eTextBoxDataType.Entier;
            this.txt_Etendue.BoxWidth = 60;
            this.txt_Etendue.LabelFont = new Font("Microsoft Sans Serif", 8.25F);
            this.txt_Etendue.LabelText = "Prendre en compte les tâches pour les x prochiaines semaines :";
            this.txt_Etendue.LabelUnderLine = false;
            this.txt_Etendue.Location = new Point(36, 162);
            this.txt_Etendue.MinValue = int.MinValue;
            this.txt_Etendue.Name = "txt_Etendue";
            this.txt_Etendue.ShowTooltipOnText = true;
            this.txt_Etendue.Size = new Size(461, 20);
            this.txt_Etendue.TabIndex = 13;
            this.txt_Etendue.ToolTipLButton = "";
            this.txt_Etendue.ToolTipRButton = "";
            this.txt_Etendue.ToolTipRButton2 = "";
            //
            // chk_Journal
            //
            this.chk_Journal.Check_FlatStyle = FlatStyle.System;
            this.chk_Journal.Check_Position = ContentAlignment.MiddleLeft;
            this.chk_Journal.ImageList = null;
            this.chk_Journal.LabelAutoSize = false;
            this.chk_Journal.LabelText = "Activer la journalisation";
            this.chk_Journal.Location = new Point(180, 213);
            this.chk_Journal.Name = "chk_Journal";
            this.chk_Journal.Size = new Size(222, 20);
            this.chk_Journal.TabIndex = 14;
            //
            // chk_Developpement
            //
            this.chk_Developpement.Check_FlatStyle = FlatStyle.System;
            this.chk_Developpement.Check_Position = ContentAlignment.MiddleLeft;
            this.chk_Developpement.ImageList = null;
            this.chk_Developpement.LabelAutoSize = false;
            this.chk_Developpement.LabelText = "Mode developpement";
            this.chk_Developpement.Location = new Point(180, 239);
            this.chk_Developpement.Name = "chk_Developpement";
            this.chk_Developpement.Size = new Size(222, 20);
            this.chk_Developpement.TabIndex = 15;
            //
            // txt_numPlanning
            //
            this.txt_numPlanning.Autoscaling = true;
            this.txt_numPlanning.BoxDataType = eTextBoxDataType.Entier;
            this.txt_numPlanning.BoxWidth = 60;
            this.txt_numPlanning.LabelFont = new Font("Microsoft Sans Serif", 8.25F);
            this.txt_numPlanning.LabelText = "Numero du planning";
            this.txt_numPlanning.LabelUnderLine = false;
            this.txt_numPlanning.Location = new Point(36, 187);
            this.txt_numPlanning.MinValue = int.MinValue;
            this.txt_numPlanning.Name = "txt_numPlanning";
            this.txt_numPlanning.ShowTooltipOnText = true;
            this.txt_numPlanning.Size = new Size(461, 20);
            this.txt_numPlanning.TabIndex = 16;
            this.txt_numPlanning.ToolTipLButton = "";
            this.txt_numPlanning.ToolTipRButton = "";
            this.txt_numPlanning.ToolTipRButton2 = "";
            //
            // frmConfigPlugin_DorbeFen01
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(541, 309);
            this.Controls.Add(this.txt_numPlanning);
            this.Controls.Add(this.chk_Developpement);
            this.Controls.Add(this.chk_Journal);
            this.Controls.Add(this.txt_Etendue);
            this.Controls.Add(this.btn_Tester);
            this.Controls.Add(this.btn_Annuler);
            this.Controls.Add(this.btn_Valider);
            this.Controls.Add(this.txt_Password);
            this.Controls.Add(this.txt_User);
            this.Controls.Add(this.txt_Base);
            this.Controls.Add(this.txt_Serveur_Instance);
            this.Controls.Add(this.lbl_Description);
            this.Name = "frmConfigPlugin_DorbeFen01";
            this.Text = "Configuration du plugin ";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
