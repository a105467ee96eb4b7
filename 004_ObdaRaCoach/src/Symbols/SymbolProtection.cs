/*
 * Holds two optional password hashes for a symbol collection, one for access and one for edit,
 * plus unlock flags for each. Load and Save move only the hashes, as attributes of a "protection"
 * child element, so unlock state is not persisted. Passwords become Base64 of an MD5 hash of their
 * UTF-8 bytes, and an empty string means that scope is unprotected. CanAccess and CanEdit combine
 * the hashes with the flags, which SetPassword and the Unlock methods set and LockProtection
 * resets.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace ObdaRa.Coach.Symbols
{
	#region SymbolProtection
	/// <summary>
	/// SymbolProtection
	/// </summary>
	public class SymbolProtection : System.ICloneable
	{
		#region Members
		private string	pwdAccess = string.Empty;
		private string	pwdEdit = string.Empty;
		private bool	unlockAccess = false;
		private bool	unlockEdit = false;
		#endregion

		#region Constructors
		private SymbolProtection()
		{
		}
		#endregion

		#region Protection Collection interface
		private SymbolProtection(SymbolProtection prot)
		{
			this.pwdAccess		= prot.pwdAccess;
			this.pwdEdit		= prot.pwdEdit;
			this.unlockAccess	= prot.unlockAccess;
			this.unlockEdit		= prot.unlockEdit;
		}
		
		public object Clone()
		{
			return new SymbolProtection(this);
		}

		public static SymbolProtection Load(XmlElement xmlEltSymColl)
		{
			// A missing element gives an unprotected instance, and a missing attribute reads back
			// as an empty string, so that scope stays unprotected.
			XmlElement xmlEltProt = (XmlElement)xmlEltSymColl.SelectSingleNode(@"protection");
			if (xmlEltProt == null )
			{
				return SymbolProtection.Empty;
			}

			return new SymbolProtection()
			{
				pwdEdit = xmlEltProt.GetAttribute("edit"),
				pwdAccess = xmlEltProt.GetAttribute("access")
			};
		}

		public void Save(XmlElement xmlEltSymColl)
		{
			// Nothing is written when both hashes are empty, and Load reads that back as Empty.
			if (this.IsEmpty)
			{
				return;
			}

			XmlElement xmlEltProt = xmlEltSymColl.OwnerDocument.CreateElement("protection");
			if (this.pwdEdit.Length > 0)
			{
				xmlEltProt.SetAttribute("edit", this.pwdEdit);
			}
			if (this.pwdAccess.Length > 0)
			{
				xmlEltProt.SetAttribute("access", this.pwdAccess);
			}
			xmlEltSymColl.AppendChild(xmlEltProt);
		}

		public bool Matches(SymbolProtection prot)
		{
			return this.pwdAccess == prot.pwdAccess &&
				   this.pwdEdit == prot.pwdEdit;
		}
		#endregion

		#region Properties
		public static SymbolProtection Empty
		{
			get
			{
				return new SymbolProtection();
			}
		}

        public bool IsEmpty
        {
            get
            {
                return this.pwdAccess.Length == 0 &&
                       this.pwdEdit.Length == 0;
            }
        }

        public bool IsProtected
        {
            get
            {
                return this.pwdAccess.Length != 0 ||
                       this.pwdEdit.Length != 0;
            }
        }

		public bool IsProtectedFor(SymbolProtectionScope scope)
		{
			string pwd = scope == SymbolProtectionScope.Edit ? pwdEdit : pwdAccess;
			return (pwd.Length != 0);
		}

		/// <summary>
		/// An edit password blocks editing until edit is unlocked. Without one, editing follows
		/// access: it is allowed when there is no access password or access is unlocked.
		/// </summary>
		public bool CanEdit
		{
			get
			{
				if (this.unlockEdit) { return true; }
				if (this.pwdEdit.Length != 0) { return false; }
				if (this.pwdAccess.Length == 0 || this.unlockAccess) { return true; }
				return false;
			}
		}

		public bool CanAccess
		{
			get
			{
				return this.unlockAccess || this.unlockEdit || this.pwdAccess.Length == 0;
			}
		}

		public SymbolProtectionScope MatchPassword(string password)
		{
			string hash = HashPassword(password);
			// An empty password matches an empty edit hash only if no access password exists
			// either, so with only an access password set, empty input gives None rather than
			// Edit.
			if (hash == this.pwdEdit && (hash.Length != 0 || this.pwdAccess.Length == 0)) { return SymbolProtectionScope.Edit; }
			if (hash == this.pwdAccess) { return SymbolProtectionScope.Access; }
			return SymbolProtectionScope.None;
		}

		public void SetPassword(SymbolProtectionScope scope, string password)
		{
			string hash = HashPassword(password);
			if (scope == SymbolProtectionScope.Edit)
			{
				this.pwdEdit = hash;
				// Setting a password unlocks its scope at once. An empty password clears both the
				// hash and the unlock.
				this.unlockEdit = hash.Length != 0;
			}
			else
			{
				this.pwdAccess = hash;
				this.unlockAccess = hash.Length != 0;
			}
		}

		public void ClearPassword(SymbolProtectionScope scope)
		{
			if (scope == SymbolProtectionScope.Edit)
			{
				this.pwdEdit = string.Empty;
				this.unlockEdit = false;
			}
			else
			{
				this.pwdAccess = string.Empty;
				this.unlockAccess = false;
			}
		}

		public void UnlockProtection(SymbolProtectionScope scope)
		{
			if (scope == SymbolProtectionScope.Edit)
			{
				this.unlockEdit = true;
			}
			else if (scope == SymbolProtectionScope.Access)
			{
				this.unlockAccess = true;
			}
		}

		public void UnlockProtectionByHash(string hash)
		{
			// Without this check, an empty hash would equal an unset password and set that scope's
			// flag.
			if (hash.Length == 0) { return; }
			if (hash == this.pwdEdit) { this.unlockEdit = true; }
			if (hash == this.pwdAccess) { this.unlockAccess = true; }
		}

		public void LockProtection()
		{
			this.unlockAccess = false;
			this.unlockEdit = false;
		}

		public string UnlockProtectionHash
		{
			get
			{
				// Edit is checked before access. The returned hash can be passed to
				// UnlockProtectionByHash to unlock another instance that has the same hashes.
				if (this.unlockEdit) { return this.pwdEdit; }
				if (this.unlockAccess) { return this.pwdAccess; }
				return string.Empty;
			}
		}

		private static string HashPassword(string password)
		{
			if (password.Length == 0) { return string.Empty; }
			byte[] hash;
			using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
			{
				hash = md5.ComputeHash(Encoding.UTF8.GetBytes(password));
			}
			return Convert.ToBase64String(hash);
		}
		#endregion
	}
	#endregion
}
