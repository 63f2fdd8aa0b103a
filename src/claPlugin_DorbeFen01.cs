namespace Plugin_DP_DorbeFen_01
{
    /// <summary>
    /// Plugin du planning : son libellé, sa description et les règles de sa configuration.
    /// </summary>
    public class claPlugin_DorbeFen01
    {
        #region Properties

        /// <summary>
        /// Nom court du plugin, ajouté au titre de la fenêtre de configuration.
        /// </summary>
        public string Libelle
        {
            get { return "DorbeFen01"; }
        }

        /// <summary>
        /// Ce que fait le plugin.
        /// </summary>
        public string Description
        {
            get { return "Consulte, dans une base SQL Server, les tâches d'un planning pour les prochaines semaines."; }
        }

        /// <summary>
        /// Raison de l'échec du dernier contrôle ; vide s'il a réussi.
        /// </summary>
        public string Message { get; private set; }

        #endregion

        #region Contrôle

        /// <summary>
        /// Contrôle la configuration ; la première règle qui échoue renseigne Message.
        /// </summary>
        /// <param name="oConfiguration">Configuration à contrôler</param>
        /// <returns>Vrai si toutes les règles sont respectées</returns>
        public bool Controler_Configuration(claXMLConfigPlugin_DorbeFen01 oConfiguration)
        {
            if (string.IsNullOrWhiteSpace(oConfiguration.Serveur_Instance))
            {
                Message = "Le serveur/instance doit être renseigné.";
            }
            else if (string.IsNullOrWhiteSpace(oConfiguration.Base))
            {
                Message = "La base de données doit être renseignée.";
            }
            else if (string.IsNullOrWhiteSpace(oConfiguration.User))
            {
                Message = "L'utilisateur doit être renseigné.";
            }
            else if (oConfiguration.nbSemaine < 1)
            {
                Message = "Le nombre de semaines à prendre en compte doit être au moins 1.";
            }
            else if (oConfiguration.numPlanning < 1)
            {
                Message = "Le numero du planning doit être au moins 1.";
            }
            else
            {
                Message = string.Empty;
            }

            return Message.Length == 0;
        }

        #endregion
    }
}
