/*
 * A sport as stored in the options, the symbol collection rows and the line libraries: a code,
 * which for the known sports is the name of their KnownSport value. The empty code stands for no
 * sport. Two sports are equal when their codes are; ToString gives the display name, so a Sport
 * can be put into a combo box directly.
 */
using System;
using System.Text;

namespace ObdaRa.Coach.Sports
{
    /// <summary>
    /// The sports the program knows. The first value is no sport and is not listed.
    /// </summary>
    public enum KnownSport
    {
        None,
        Badminton,
        Baseball,
        Basketball,
        Fistball,
        Handball,
        Hockey,
        IceHockey,
        Indiaca,
        Korfball,
        Prellball,
        Ringtennis,
        Rugby,
        Soccer,
        Tennis,
        Volleyball,
        Waterpolo,
        Golf
    }

    public class Sport
    {
        #region Constructor

        public static readonly Sport Empty = new Sport();

        public Sport()
        {
            code = string.Empty;
        }

        /// <summary>
        /// A null code gives the empty sport.
        /// </summary>
        public Sport(string code)
        {
            this.code = (code != null ? code : string.Empty);
        }

        public Sport(KnownSport knownSport)
        {
            code = knownSport.ToString();
        }

        #endregion

        #region Properties

        public string Code
        {
            get { return code; }
        }

        public bool IsEmpty
        {
            get { return code.Length == 0; }
        }

        /// <summary>
        /// The code with a space before each inner capital, e.g. IceHockey gives "Ice Hockey";
        /// the empty sport is "All sports".
        /// </summary>
        public string Name
        {
            get
            {
                if (IsEmpty)
                {
                    return "All sports";
                }
                StringBuilder name = new StringBuilder(code.Length + 4);
                for (int i = 0; i < code.Length; i++)
                {
                    if (i > 0 && Char.IsUpper(code[i]) && Char.IsLower(code[i - 1]))
                    {
                        name.Append(' ');
                    }
                    name.Append(code[i]);
                }
                return name.ToString();
            }
        }

        #endregion

        #region Methods

        public override bool Equals(object obj)
        {
            Sport other = obj as Sport;
            if (other == null)
            {
                return false;
            }
            return string.Equals(code, other.code, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return code.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion

        #region Member variables

        private string code;

        #endregion
    }
}
