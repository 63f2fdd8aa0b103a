// Remplaçant d'un contrôle de la bibliothèque Controls de l'éditeur : un libellé suivi d'une zone de
// saisie, en un seul contrôle.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VoluSoft.Controls
{
    /// <summary>
    /// Libellé suivi d'une zone de saisie, de texte ou d'entier.
    /// </summary>
    public class VSTextBox : UserControl
    {
        #region Variables globales

        private Label   _lblLibelle;
        private TextBox _txtSaisie;
        private int     _iBoxLeft;
        private int     _iBoxWidth;

        #endregion

        #region Constructeur

        public VSTextBox()
        {
            _lblLibelle          = new Label();
            _txtSaisie           = new TextBox();
            _lblLibelle.AutoSize = true;
            _lblLibelle.Location = new Point(0, 3);
            _iBoxWidth           = _txtSaisie.Width;

            Controls.Add(_lblLibelle);
            Controls.Add(_txtSaisie);
        }

        #endregion

        #region Properties

        public bool              Autoscaling { get; set; }
        public bool              LabelUnderLine { get; set; }
        public int               MinValue { get; set; }
        public bool              ShowTooltipOnText { get; set; }
        public string            ToolTipLButton { get; set; }
        public string            ToolTipRButton { get; set; }
        public string            ToolTipRButton2 { get; set; }
        public eTextBoxDataType  BoxDataType { get; set; }

        /// <summary>
        /// Position de la zone de saisie ; non renseignée, la zone suit son libellé.
        /// </summary>
        public int BoxLeft
        {
            get { return _iBoxLeft; }
            set { _iBoxLeft = value; PerformLayout(); }
        }

        /// <summary>
        /// Largeur de la zone de saisie, tenue dans le contrôle.
        /// </summary>
        public int BoxWidth
        {
            get { return _iBoxWidth; }
            set { _iBoxWidth = value; PerformLayout(); }
        }

        public Font LabelFont
        {
            get { return _lblLibelle.Font; }
            set { _lblLibelle.Font = value; PerformLayout(); }
        }

        public string LabelText
        {
            get { return _lblLibelle.Text; }
            set { _lblLibelle.Text = value; PerformLayout(); }
        }

        public char PasswordChar
        {
            get { return _txtSaisie.PasswordChar; }
            set { _txtSaisie.PasswordChar = value; }
        }

        /// <summary>
        /// Texte saisi.
        /// </summary>
        public string BoxText
        {
            get { return _txtSaisie.Text; }
        }

        /// <summary>
        /// Valeur saisie : le texte, ou pour un Entier le nombre entier saisi (0 s'il n'y en a pas).
        /// </summary>
        public object Value
        {
            get
            {
                if (BoxDataType != eTextBoxDataType.Entier)
                {
                    return BoxText;
                }

                int iValeur;
                return int.TryParse(BoxText, out iValeur) ? iValeur : 0;
            }
            set { _txtSaisie.Text = Convert.ToString(value); }
        }

        #endregion

        #region Disposition

        /// <summary>
        /// Place la zone de saisie après le libellé, ou à BoxLeft, sans sortir du contrôle.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            int iGauche = _iBoxLeft > 0 ? _iBoxLeft : _lblLibelle.Right + 6;

            _txtSaisie.Left  = Math.Min(iGauche, Width);
            _txtSaisie.Width = Math.Max(0, Math.Min(_iBoxWidth, Width - _txtSaisie.Left));
        }

        #endregion
    }
}
