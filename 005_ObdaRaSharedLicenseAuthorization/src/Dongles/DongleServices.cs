/*
 * Gives a single shared instance that enumerates attached dongles through DongleApi.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ObdaRa.Shared.License.Authorization.Dongles
{
	sealed class DongleServices
	{
		#region Constructors

		static readonly DongleServices instance = new DongleServices();

		DongleServices()
		{
		}

		#endregion

		#region Singleton

		public static DongleServices Instance
		{
			get { return instance; }
		}

		#endregion

		#region Dongle seeking and infos

		/// <summary>
		/// This is lazy: each step of the enumeration asks for the next handle, the ref cursor is
		/// advanced by the API, a zero handle ends the sequence, and every new enumeration restarts
		/// from a zero cursor.
		/// </summary>
		public IEnumerable<Dongle> FindAllDongles()
		{
			var id = IntPtr.Zero;

			for (;;)
			{
				var handle = DongleApi.FindNextDongle(ref id, null);
				if (handle == IntPtr.Zero)
				{
					yield break;
				}

				var dongle = new Dongle(handle);

				yield return dongle;
			}
		}

		#endregion
	}
}
