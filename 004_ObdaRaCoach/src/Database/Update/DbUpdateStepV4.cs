/*
 * Upgrades the database to version 4 by running the embedded v4 script and then registering symbol
 * collections with ids counted up from 1. The two old default collections get ids 1 and 2. The old
 * library file name stored in the options chooses which collection is active, and a third user
 * collection is added when that name matches neither default. All existing graphitemsymbol rows
 * are pointed at the active collection. The new general collection and one collection per sport
 * are then added from package files, and the base class writes the version after this method
 * returns.
 */
using System.IO;

using ObdaRa.Shared.Tools;
using ObdaRa.Shared.DBToolKits.OleDb;
using ObdaRa.Coach.Options;

namespace ObdaRa.Coach.Database.Update
{
    public class DbUpdateStepV4 : DbUpdateStep
    {
        public DbUpdateStepV4()
            : base(4)
        { }

        // SQL: Update database to V4
        protected override void OnPerformUpdate()
        {
            // The base class splits the script into single statements, and all of them run before
            // any collection insert.
            ExecuteResScript("v4.sql");

            int idSymColl = 1;

            // Determine what the previously installed sym-lib file name was
            string definition = CoachOpt.OldSymLibFile;
            string symLibFnDefV1 = CoachOpt.OldSymLibFileDef;
            string symLibFnDefEng = CoachOpt.OldSymLibFileDefEng;

            // The comparison ignores case, so a stored name that differs only in letter case still
            // counts as the default.
            bool defaultDef = (string.Compare(definition, symLibFnDefV1, true) == 0);
            // This is tested only when the first default did not match, so at most one of the two
            // old collections is inserted as active.
            bool defaultDefEng = ((defaultDef == false) && 
                                  (string.Compare(definition, symLibFnDefEng, true) == 0));

            // Create "old symbol collections"
            InsertSymColl(idSymColl, "DefV1", null, symLibFnDefV1, defaultDef);
            InsertSymColl(++idSymColl, "DefEngV1", null, symLibFnDefEng, defaultDefEng);

            // Trace: a stored name matching neither default inserts UserV1 with id 3 and makes 3
            // active, so DefV2 then gets id 4 instead of 3.
            int idSymCollActive;
            if (defaultDef)
            {
                idSymCollActive = 1;
            }
            else if (defaultDefEng)
            {
                idSymCollActive = 2;
            }
            else
            {
                InsertSymColl(++idSymColl, "UserV1", null, definition, true);
                idSymCollActive = 3;
            }

            // Assign all existing graphitemsymbol rows to the active symbol collection
            string cmdGisUpd =
                string.Format("UPDATE graphitemsymbol SET id_symcoll={0:D}", idSymCollActive);
            ExecuteSQL(cmdGisUpd);

            // Create various symbol collections, copied from package files
            InsertSymColl(++idSymColl, "DefV2", null, 1, "SymColl_DefV2.zip",  true);
            // Each sport collection takes the next id and starts inactive. With UserV1 present
            // they run from 5 (Badminton) to 20 (Waterpolo), otherwise from 4 to 19. Location 1
            // with a bare file name marks a file in the common application data folder.
            InsertSymColl(++idSymColl, "DefV2_Sport_Badminton",     "Badminton",    1, "SymColl_DefV2_Badminton.zip",   false);
            InsertSymColl(++idSymColl, "DefV2_Sport_Baseball",      "Baseball",     1, "SymColl_DefV2_Baseball.zip",    false);
            InsertSymColl(++idSymColl, "DefV2_Sport_Basketball",    "Basketball",   1, "SymColl_DefV2_Basketball.zip",  false);
            InsertSymColl(++idSymColl, "DefV2_Sport_Fistball",      "Fistball",     1, "SymColl_DefV2_Fistball.zip",    false);
            InsertSymColl(++idSymColl, "DefV2_Sport_Handball",      "Handball",     1, "SymColl_DefV2_Handball.zip",    false);
            InsertSymColl(++idSymColl, "DefV2_Sport_Hockey",        "Hockey",       1, "SymColl_DefV2_Hockey.zip",      false);
            InsertSymColl(++idSymColl, "DefV2_Sport_IceHockey",     "IceHockey",    1, "SymColl_DefV2_IceHockey.zip",   false);
            InsertSymColl(++idSymColl, "DefV2_Sport_Indiaca",       "Indiaca",      1, "SymColl_DefV2_Indiaca.zip",     false);
            InsertSymColl(++idSymColl, "DefV2_Sport_Korfball",      "Korfball",     1, "SymColl_DefV2_Korfball.zip",    false);
            InsertSymColl(++idSymColl, "DefV2_Sport_Prellball",     "Prellball",    1, "SymColl_DefV2_Prellball.zip",   false);
            InsertSymColl(++idSymColl, "DefV2_Sport_Ringtennis",    "Ringtennis",   1, "SymColl_DefV2_Ringtennis.zip",  false);
            InsertSymColl(++idSymColl, "DefV2_Sport_Rugby",         "Rugby",        1, "SymColl_DefV2_Rugby.zip",       false);
            InsertSymColl(++idSymColl, "DefV2_Sport_Soccer",        "Soccer",       1, "SymColl_DefV2_Soccer.zip",      false);
            InsertSymColl(++idSymColl, "DefV2_Sport_Tennis",        "Tennis",       1, "SymColl_DefV2_Tennis.zip",      false);
            InsertSymColl(++idSymColl, "DefV2_Sport_Volleyball",    "Volleyball",   1, "SymColl_DefV2_Volleyball.zip",  false);
            InsertSymColl(++idSymColl, "DefV2_Sport_Waterpolo",     "Waterpolo",    1, "SymColl_DefV2_Waterpolo.zip",   false);
        }

        /// <summary>
        /// Turns a full path into the stored pair of location and name. A file whose folder equals
        /// CommonAppDataPath, ignoring case, is stored by its bare name with location 1. Any other
        /// path is kept whole with location 0.
        /// </summary>
        private void InsertSymColl(int idSymColl, string codeSymColl, 
                                   string sport, string fileName, bool active)
        {
            int location = 0;       // 1 = CommonAppData

            string pathCommon = CoachOpt.CommonAppDataPath;
            if (string.Compare(Path.GetDirectoryName(fileName), pathCommon, true) == 0)
            {
                fileName = Path.GetFileName(fileName);
                location = 1;
            }

            InsertSymColl(idSymColl, codeSymColl, sport, location, fileName, active);
        }

        private void InsertSymColl(int idSymColl, string codeSymColl, 
                                   string sport, int location, string fileName, bool active)
        {
            // Every collection insert ends here, as one helper-built command run on the step's
            // query.
            string cmdInsert = 
                DbUpdateStepHelpers.GenerateInsertSymCollCommand(
                idSymColl, codeSymColl, sport, location, fileName, active);

            ExecuteSQL(cmdInsert);
        }
    }
}
