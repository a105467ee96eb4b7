/*
 * Keeps one shared manager that lists the known sports and switches the program to a chosen sport.
 * ActiveSport is not cached: it is read from and written to the stored settings as a sport code.
 * ConfigureForSport sets the configured flag and the active sport. For a real sport it then clears
 * the symbol cache, flips the active flag of symbol collections in the database, and lets the line
 * library collection adapt, saving it only if it changed. Finally it can refresh the main form's
 * toolbars.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ObdaRa.Coach.Frame;
using ObdaRa.Coach.Line;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Symbols;
using ObdaRa.Shared.DBToolKits.OleDb;

namespace ObdaRa.Coach.Sports
{
    public class SportsManager
	{
        #region Constructor

        /// <summary>
        /// Created on first access; every later call returns the same object.
        /// </summary>
        public static SportsManager Instance
        {
            get
            {
                if (singleInstance == null)
                {
                    singleInstance = new SportsManager();
                }

                return singleInstance;
            }
        }

        private SportsManager()
        {

        }

        #endregion

        #region Properties

        public IEnumerable KnownSports
        {
            get
            {
                if (knownSports == null)
                {
                    knownSports = GetKnownSports();
                }

                return knownSports;
            }
        }

        public Sport ActiveSport
        {
            get
            {
                // A new Sport is built from the stored code on each read, so two reads give
                // different instances.
                return new Sport(CoachOpt.Settings.ActiveSport);
            }
            set
            {
                // A null value is stored as an empty code.
                CoachOpt.Settings.ActiveSport = (value != null ? value.Code : string.Empty);
            }
        }

        #endregion

        #region Methods

        private Sport[] GetKnownSports()
        {
            KnownSport[] knownSports = (KnownSport[])Enum.GetValues(typeof(KnownSport));
            // Takes the 17 enum values after the first, so the first declared KnownSport is never
            // listed; the enum needs at least 18 values.
            Sport[] result = new Sport[17];
            for (int i = 0; i < 17; i++)
            {
                result[i] = new Sport(knownSports[i + 1]);
            }

            return result;
        }

        public void ConfigureForSport(Sport sport, bool updateUI)
        {
            // sport must not be null, since Equals is called on it below; the current sport is
            // rebuilt from the stored code only for this comparison.
            Sport currentActiveSport = new Sport(CoachOpt.Settings.ActiveSport);

            // See if the config is really needed
            if (CoachOpt.Configuration.ConfigSport && sport.Equals(currentActiveSport))
            {
                return;
            }

            CoachOpt.Configuration.ConfigSport = true;
            ActiveSport = sport;

            if (!sport.IsEmpty)
            {
                // First disable all symbols of all other sports by clearing the cache, otherwise the active field will not be updated
                SymbolManager.Instance.ResetCache();

                // Now first deactivate all, then activate the ones for the active sport
                SqlQuery query = new SqlQuery();
                query.SetParam("sport", sport.Code);
                // Rows whose sport is NULL match neither statement, so collections without a sport
                // keep their current active flag.
                query.Execute("UPDATE symcoll SET active=0 WHERE code_symcoll IS NOT NULL AND sport IS NOT NULL AND sport <> :sport");
                query.Execute("UPDATE symcoll SET active=1 WHERE code_symcoll IS NOT NULL AND sport = :sport");

                // Configure Line Library
                LineLibColl lineLibColl = LineManager.GetLineLibColl();
                if (lineLibColl.ConfigureLineLibsForSport(sport))
                {
                    LineManager.SaveLineLibColl(lineLibColl);
                }
            }

            if (updateUI)
            {
                FormMain frmMain = FormMain.MainForm;
                frmMain.UpdateSymbolToolbars();
                frmMain.UpdateLineToolbars();
            }
        }
        #endregion

        #region Member variables

        private static SportsManager singleInstance = null;

        private Sport[] knownSports;

        #endregion
    }
}
