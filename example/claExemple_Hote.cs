using System;
using System.IO;
using System.Windows.Forms;
using Interfaces;

namespace Plugin_DP_DorbeFen_01
{
    /// <summary>
    /// Joue le rôle du programme hôte : ouvre la configuration du plugin sur un fichier XML et
    /// affiche le résultat.
    /// </summary>
    public static class claExemple_Hote
    {
        /// <summary>
        /// Usage : Exemple.exe [fichier XML de configuration]
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            string strConfiguration = args.Length > 0 ? File.ReadAllText(args[0]) : string.Empty;

            IDirectPlanningPluginForm oFormulaire = new frmConfigPlugin_DorbeFen01();

            oFormulaire.Configurer(strConfiguration);
            DialogResult oResultat = oFormulaire.Afficher();

            Console.WriteLine(oResultat);
            if (oResultat == DialogResult.OK)
            {
                Console.WriteLine(oFormulaire.Configuration);
            }

            oFormulaire.Supprimer();
        }
    }
}
