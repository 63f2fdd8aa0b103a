// Remplaçant du flux XML de la bibliothèque Kernel de l'éditeur : sérialise un objet en texte XML et
// l'en relit, par XmlSerializer.
using System.IO;
using System.Xml.Serialization;

namespace VoluSoft.Kernel
{
    /// <summary>
    /// Sérialisation XML d'un objet.
    /// </summary>
    public class claXmlStream
    {
        /// <summary>
        /// Renvoie l'objet sous forme de texte XML.
        /// </summary>
        public string Serialiser(object oObjet)
        {
            XmlSerializer oSerialiseur = new XmlSerializer(oObjet.GetType());

            using (StringWriter oEcrivain = new StringWriter())
            {
                oSerialiseur.Serialize(oEcrivain, oObjet);
                return oEcrivain.ToString();
            }
        }

        /// <summary>
        /// Lit le texte XML en un objet du type de celui reçu, et le rend par oObjet.
        /// Un texte qui n'est pas un tel XML lève une exception.
        /// </summary>
        public void Deserialiser(string strXml, ref object oObjet)
        {
            XmlSerializer oSerialiseur = new XmlSerializer(oObjet.GetType());

            using (StringReader oLecteur = new StringReader(strXml))
            {
                oObjet = oSerialiseur.Deserialize(oLecteur);
            }
        }
    }
}
