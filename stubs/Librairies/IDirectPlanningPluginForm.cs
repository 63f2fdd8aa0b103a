// Remplaçant de l'interface du programme hôte : le formulaire de configuration d'un plugin, tel que
// l'hôte le crée et l'appelle. Seuls les membres que le formulaire offre à l'hôte y figurent.
using System.Windows.Forms;

namespace Interfaces
{
    /// <summary>
    /// Formulaire de configuration d'un plugin du planning.
    /// </summary>
    public interface IDirectPlanningPluginForm
    {
        /// <summary>
        /// Configuration XML du plugin.
        /// </summary>
        string Configuration { get; set; }

        /// <summary>
        /// Prépare le formulaire sur la configuration XML donnée.
        /// </summary>
        void Configurer(string Config);

        /// <summary>
        /// Affiche le formulaire en modal.
        /// </summary>
        DialogResult Afficher();

        /// <summary>
        /// Libère le formulaire.
        /// </summary>
        void Supprimer();
    }
}
