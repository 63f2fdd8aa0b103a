// Remplaçant d'un type de la bibliothèque Controls de l'éditeur : ce que contient une zone de saisie.
namespace VoluSoft.Controls
{
    /// <summary>
    /// Type de donnée d'une zone de saisie VSTextBox.
    /// </summary>
    public enum eTextBoxDataType
    {
        Texte,
        Entier
    }
}
