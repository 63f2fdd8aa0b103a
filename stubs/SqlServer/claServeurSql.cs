// Remplaçant de SQL Server : il ne parle du protocole TDS que ce qu'il faut à SqlConnection.Open et
// Close, c'est-à-dire accepter ou refuser une connexion. Il n'écoute que sur 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServer
{
    /// <summary>
    /// Serveur TDS qui accepte la connexion d'un seul utilisateur à une seule base.
    /// </summary>
    public static class claServeurSql
    {
        #region Constantes

        private const byte PRELOGIN     = 0x12;
        private const byte LOGIN7       = 0x10;
        private const byte REPONSE      = 0x04;
        private const byte TOKEN_ERREUR = 0xAA;
        private const byte TOKEN_ACK    = 0xAD;
        private const byte TOKEN_DONE   = 0xFD;

        #endregion

        #region Démarrage

        /// <summary>
        /// Usage : SqlServer.exe [PORT] USER PASSWORD DATABASE (port 1433 s'il n'est pas donné).
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("Usage : SqlServer.exe [PORT] USER PASSWORD DATABASE");
                return 1;
            }

            int         iDecalage = args.Length - 3;
            int         iPort     = iDecalage > 0 ? int.Parse(args[0]) : 1433;
            TcpListener oEcoute   = new TcpListener(IPAddress.Loopback, iPort);

            oEcoute.Start();
            Console.WriteLine("Serveur SQL à l'écoute sur 127.0.0.1," + iPort);
            Ecouter(oEcoute, args[iDecalage], args[iDecalage + 1], args[iDecalage + 2]);
            return 0;
        }

        /// <summary>
        /// Sert chaque client accepté sur son propre fil, jusqu'à ce qu'il ferme.
        /// </summary>
        public static void Ecouter(TcpListener oEcoute, string strUser, string strPassword, string strBase)
        {
            while (true)
            {
                TcpClient oClient = oEcoute.AcceptTcpClient();
                Thread    oFil    = new Thread(() => Servir(oClient, strUser, strPassword, strBase));

                oFil.IsBackground = true;
                oFil.Start();
            }
        }

        #endregion

        #region Protocole

        /// <summary>
        /// Répond au PRELOGIN et au LOGIN7 du client jusqu'à ce qu'il ferme la connexion.
        /// </summary>
        private static void Servir(TcpClient oClient, string strUser, string strPassword, string strBase)
        {
            using (oClient)
            using (NetworkStream oFlux = oClient.GetStream())
            {
                byte   bType;
                byte[] tDonnees;

                try
                {
                    while (Lire_Message(oFlux, out bType, out tDonnees))
                    {
                        if (bType == PRELOGIN)
                        {
                            // VERSION (6 octets) puis ENCRYPTION à 0x02 : le chiffrement n'est pas géré.
                            Envoyer(oFlux, new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF,
                                                        16, 0, 0, 0, 0, 0, 0x02 });
                        }
                        else if (bType == LOGIN7)
                        {
                            Envoyer(oFlux, Repondre_Login(tDonnees, strUser, strPassword, strBase));
                        }
                    }
                }
                catch (IOException)
                {
                    // Connexion coupée : le client est parti.
                }
            }
        }

        /// <summary>
        /// Compare l'utilisateur, le mot de passe et la base du LOGIN7 à ceux attendus.
        /// </summary>
        private static byte[] Repondre_Login(byte[] tLogin, string strUser, string strPassword, string strBase)
        {
            string strUserRecu     = Lire_Chaine(tLogin, 40, false);
            string strPasswordRecu = Lire_Chaine(tLogin, 44, true);
            string strBaseRecue    = Lire_Chaine(tLogin, 68, false);

            MemoryStream oReponse  = new MemoryStream();
            BinaryWriter oEcrivain = new BinaryWriter(oReponse);
            bool         bRefus    = true;

            if (strUserRecu != strUser || strPasswordRecu != strPassword)
            {
                Ecrire_Erreur(oEcrivain, 18456, 14, "Login failed for user '" + strUserRecu + "'.");
            }
            else if (strBaseRecue != strBase)
            {
                Ecrire_Erreur(oEcrivain, 4060, 11, "Cannot open database \"" + strBaseRecue
                                                   + "\" requested by the login. The login failed.");
            }
            else
            {
                byte[] tProgramme = Encoding.Unicode.GetBytes("SqlServer");

                bRefus = false;
                oEcrivain.Write(TOKEN_ACK);
                oEcrivain.Write((ushort)(1 + 4 + 1 + tProgramme.Length + 4));
                oEcrivain.Write((byte)1);
                oEcrivain.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                oEcrivain.Write((byte)(tProgramme.Length / 2));
                oEcrivain.Write(tProgramme);
                oEcrivain.Write(new byte[] { 16, 0, 0, 0 });
            }

            // DONE : état (bit d'erreur 0x02 après un refus), commande, nombre de lignes.
            oEcrivain.Write(TOKEN_DONE);
            oEcrivain.Write((ushort)(bRefus ? 0x02 : 0));
            oEcrivain.Write((ushort)0);
            oEcrivain.Write(0L);
            oEcrivain.Flush();

            return oReponse.ToArray();
        }

        private static void Ecrire_Erreur(BinaryWriter oEcrivain, int iNumero, byte bClasse, string strMessage)
        {
            byte[] tMessage = Encoding.Unicode.GetBytes(strMessage);

            oEcrivain.Write(TOKEN_ERREUR);
            oEcrivain.Write((ushort)(4 + 1 + 1 + 2 + tMessage.Length + 1 + 1 + 4));
            oEcrivain.Write(iNumero);
            oEcrivain.Write((byte)1);
            oEcrivain.Write(bClasse);
            oEcrivain.Write((ushort)strMessage.Length);
            oEcrivain.Write(tMessage);
            oEcrivain.Write((byte)0);
            oEcrivain.Write((byte)0);
            oEcrivain.Write(0);
        }

        /// <summary>
        /// Chaîne UTF-16 du LOGIN7 dont le décalage et la longueur en caractères sont à iPosition ;
        /// chaque octet du mot de passe est ramené par XOR 0xA5 puis échange de ses deux moitiés.
        /// </summary>
        private static string Lire_Chaine(byte[] tLogin, int iPosition, bool bMotDePasse)
        {
            int    iDebut   = BitConverter.ToUInt16(tLogin, iPosition);
            byte[] tChaine  = new byte[BitConverter.ToUInt16(tLogin, iPosition + 2) * 2];

            Array.Copy(tLogin, iDebut, tChaine, 0, tChaine.Length);
            for (int i = 0; bMotDePasse && i < tChaine.Length; i++)
            {
                int iOctet = tChaine[i] ^ 0xA5;
                tChaine[i] = (byte)((iOctet << 4) | (iOctet >> 4));
            }

            return Encoding.Unicode.GetString(tChaine);
        }

        #endregion

        #region Paquets

        /// <summary>
        /// Lit un message entier, fait d'un ou plusieurs paquets ; faux quand le client a fermé.
        /// </summary>
        private static bool Lire_Message(Stream oFlux, out byte bType, out byte[] tDonnees)
        {
            MemoryStream oMessage = new MemoryStream();
            byte[]       tEntete  = new byte[8];

            bType    = 0;
            tDonnees = null;
            do
            {
                if (!Lire(oFlux, tEntete))
                {
                    return false;
                }

                byte[] tPaquet = new byte[((tEntete[2] << 8) | tEntete[3]) - 8];
                if (!Lire(oFlux, tPaquet))
                {
                    return false;
                }

                bType = tEntete[0];
                oMessage.Write(tPaquet, 0, tPaquet.Length);
            }
            while ((tEntete[1] & 0x01) == 0);

            tDonnees = oMessage.ToArray();
            return true;
        }

        private static bool Lire(Stream oFlux, byte[] tTampon)
        {
            int iLu = 0;
            while (iLu < tTampon.Length)
            {
                int iOctets = oFlux.Read(tTampon, iLu, tTampon.Length - iLu);
                if (iOctets <= 0)
                {
                    return false;
                }
                iLu += iOctets;
            }
            return true;
        }

        /// <summary>
        /// Envoie les données en un seul paquet de réponse, marqué comme le dernier.
        /// </summary>
        private static void Envoyer(Stream oFlux, byte[] tDonnees)
        {
            int    iLongueur = tDonnees.Length + 8;
            byte[] tPaquet   = new byte[iLongueur];

            tPaquet[0] = REPONSE;
            tPaquet[1] = 0x01;
            tPaquet[2] = (byte)(iLongueur >> 8);
            tPaquet[3] = (byte)iLongueur;
            tPaquet[6] = 1;
            Array.Copy(tDonnees, 0, tPaquet, 8, tDonnees.Length);

            oFlux.Write(tPaquet, 0, iLongueur);
        }

        #endregion
    }
}
