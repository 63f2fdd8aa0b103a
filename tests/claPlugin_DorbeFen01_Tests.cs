/*
 * Checks that Controler_Configuration applies its rules in a fixed order and that Message reports
 * only the first rule that fails. A valid configuration must pass with an empty Message. Each
 * fault is then applied alone to a fresh valid configuration, so exactly one rule fails, and
 * Message must name the matching field.
 */
using System;
using Xunit;

namespace Plugin_DP_DorbeFen_01.Tests
{
    public class claPlugin_DorbeFen01_Tests
    {
        private static claXMLConfigPlugin_DorbeFen01 Configuration_Valide()
        {
            return new claXMLConfigPlugin_DorbeFen01 { Serveur_Instance = "SRV", Base = "Planning", User = "jean", nbSemaine = 1, numPlanning = 1 };
        }

        [Fact]
        public void Les_regles_dans_leur_ordre_la_premiere_qui_echoue_donne_le_message()
        {
            claPlugin_DorbeFen01 oPlugin = new claPlugin_DorbeFen01();

            Assert.True(oPlugin.Controler_Configuration(Configuration_Valide()));
            Assert.Equal("", oPlugin.Message);

            // Une configuration neuve enfreint tout : c'est la première règle qui parle.
            Assert.False(oPlugin.Controler_Configuration(new claXMLConfigPlugin_DorbeFen01()));
            Assert.Contains("serveur/instance", oPlugin.Message);

            // Each fault at index i goes with the text expected at tChamps[i], and both arrays
            // follow the order of the rules. Base gets a single space to show that text made only
            // of whitespace counts as empty.
            Action<claXMLConfigPlugin_DorbeFen01>[] tFautes =
            {
                o => o.Base = " ",
                o => o.User = "",
                o => o.nbSemaine = 0,
                o => o.numPlanning = 0,
            };
            string[] tChamps = { "base de données", "utilisateur", "nombre de semaines", "numero du planning" };

            for (int i = 0; i < tFautes.Length; i++)
            {
                // A new valid configuration on each pass keeps earlier faults from carrying over,
                // so rule i is the only one that can fail.
                claXMLConfigPlugin_DorbeFen01 oConfiguration = Configuration_Valide();
                tFautes[i](oConfiguration);

                Assert.False(oPlugin.Controler_Configuration(oConfiguration));
                Assert.Contains(tChamps[i], oPlugin.Message);
            }
        }
    }
}
