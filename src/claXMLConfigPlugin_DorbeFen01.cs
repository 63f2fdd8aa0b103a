/*
 * Holds the plugin settings that the configuration form reads from and writes back to XML: SQL
 * connection fields, a week count, a planning number, a last-processing date and two flags. The
 * constructor sets the defaults that a new object, or a failed deserialization, falls back to.
 */
using System;

namespace Plugin_DP_DorbeFen_01
{
    /// <summary>
    /// Représente la structure de données du plugin
    /// </summary>
    public class claXMLConfigPlugin_DorbeFen01
    {
        #region Variables globales
        public string   Serveur_Instance { get; set; }
        public string   Base { get; set; }
        public string   User { get; set; }
        public string   Password { get; set; }
        public int      nbSemaine { get; set; }
        public int      numPlanning { get; set; }
        public DateTime DernierTraitement { get; set; }
        public bool     Journalisation { get; set; }
        public bool     Developpement { get; set; }
        #endregion

        public claXMLConfigPlugin_DorbeFen01()
        {
            // Initialisation des variables globales
            Serveur_Instance     = string.Empty;
            Base                 = string.Empty;
            User                 = string.Empty;
            Password             = string.Empty;
            // Ten weeks by default. numPlanning is not set here and keeps the int default of 0.
            nbSemaine            = 10;
            DernierTraitement    = DateTime.MinValue;
            Journalisation       = true;
            Developpement        = false;
        }
    }
}
