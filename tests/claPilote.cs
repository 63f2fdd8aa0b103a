using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Plugin_DP_DorbeFen_01.Tests
{
    /// <summary>
    /// Joue l'utilisateur pendant que le dialogue est ouvert : une minuterie ferme chaque boîte de
    /// message en gardant son texte, une autre joue les étapes l'une après l'autre.
    /// </summary>
    internal sealed class claPilote : IDisposable
    {
        // Sous Mono, une boîte de message est un formulaire de ce type, qui garde son texte ici.
        private static readonly Type      _tBoite = typeof(Form).Assembly.GetType("System.Windows.Forms.MessageBox+MessageBoxForm");
        private static readonly FieldInfo _fTexte = _tBoite.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);

        private readonly Timer _oFermeur = new Timer { Interval = 100 };
        private readonly Timer _oJoueur  = new Timer { Interval = 300 };

        public readonly List<string> Messages = new List<string>();

        public claPilote(params Action[] tEtapes)
        {
            Queue<Action> qEtapes = new Queue<Action>(tEtapes);

            _oFermeur.Tick += (s, e) =>
            {
                foreach (Form oBoite in Application.OpenForms.Cast<Form>().Where(f => f.GetType() == _tBoite).ToList())
                {
                    Messages.Add((string)_fTexte.GetValue(oBoite));
                    oBoite.Close();
                }
            };
            _oJoueur.Tick += (s, e) =>
            {
                if (qEtapes.Count > 0)
                {
                    qEtapes.Dequeue()();
                }
            };

            _oFermeur.Start();
            _oJoueur.Start();
        }

        /// <summary>
        /// Le contrôle nommé du formulaire, où qu'il soit.
        /// </summary>
        public static T Controle<T>(Form oFormulaire, string strNom) where T : Control
        {
            return (T)oFormulaire.Controls.Find(strNom, true).Single();
        }

        public void Dispose()
        {
            _oFermeur.Dispose();
            _oJoueur.Dispose();
        }
    }
}
