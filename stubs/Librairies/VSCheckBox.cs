// Remplaçant d'un contrôle de la bibliothèque Controls de l'éditeur : une case à cocher et son libellé.
using System.Drawing;
using System.Windows.Forms;

namespace VoluSoft.Controls
{
    /// <summary>
    /// Case à cocher avec son libellé.
    /// </summary>
    public class VSCheckBox : CheckBox
    {
        public FlatStyle Check_FlatStyle
        {
            get { return FlatStyle; }
            set { FlatStyle = value; }
        }

        public ContentAlignment Check_Position
        {
            get { return CheckAlign; }
            set { CheckAlign = value; }
        }

        public bool LabelAutoSize
        {
            get { return AutoSize; }
            set { AutoSize = value; }
        }

        public string LabelText
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
