/*
 * Keeps user-defined loads in a single process-wide instance. LoadDatabase creates it once and
 * reads through BaseDatabase, which calls SetData with each document; DB asserts that this has
 * already happened. SetData keeps only user data, remembers the file it came from and adds its
 * UserLoad elements without duplicates. AddLoad and DeleteLoad change the in-memory list and then
 * rewrite the whole file through SaveChanges, which writes nothing until a path is known. Loads
 * are found by source plus a name compared without regard to case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Load.ASCE7
{
    public class UserLoadDatabase : BaseDatabase
    {
        public static UserLoadDatabase DB
        {
            get
            {
                // Asserts that LoadDatabase has run; call it at startup before any use of DB.
                Debugging.AssertObject(mDB, "Must load User Load database before using them.");
                return mDB;
            }
        }

        private UserLoadDatabase() : base("User Loads")
        {
            mLoads = new List<UserLoad>();
            mDataPath = null;
        }

        public static IReadOnlyList<BaseDataError> LoadDatabase()
        {
            // A second call trips this assertion, so the list is built once per process.
            Debugging.AssertCondition(mDB == null, "User Loads have already been loaded.");
            mDB = new UserLoadDatabase();
            // Read errors are only returned to the caller; SetNeedToClose is overridden to do
            // nothing with them.
            return mDB.ReadDatabase();
        }

        protected override void SetNeedToClose(IEnumerable<BaseDataError> errors)
        {
            // do nothing
        }

        protected override void SetData(bool user, XElement xdata, FileInfo fileInfo)
        {
            // Non-user data is skipped, so the list holds only user loads.
            if (!user)
            {
                return;
            }

            // save the file path for later
            mDataPath = fileInfo;
            // The legacy check is made once per document and applied to every UserLoad element in
            // it.
            var isLegacyFormat = UserLoad.IsLegacyFormat(xdata);

            // add all loads (removing duplicates)
            mLoads.AddRange(xdata.Elements("UserLoad")
                                 .Select(l => new UserLoad(l, isLegacyFormat))
                                 .Distinct());
        }

        protected override List<BaseDataError> ReadDatabase(bool user)
        {
            if (!user)
            {
                // Returns an empty error list without reading anything when user is false.
                return new List<BaseDataError>();
            }

            var errors = base.ReadDatabase(true);
            // If reading found no file, SetData never set a path, so a default UserLoads.xml in
            // the user directory is chosen and the first save creates it.
            if (mDataPath == null)
            {
                mDataPath = new FileInfo(GetDirectory(true).FullName + @"//UserLoads.xml");
            }

            return errors;
        }

        public override int ItemCount => mLoads.Count;

        public IReadOnlyList<UserLoad> AllLoads => mLoads;

        /// <summary>
        /// Each of these filters runs again on every read over the current list.
        /// </summary>
        public IReadOnlyList<UserLoad> DeadLoads => mLoads.Where(l => l.Source == LoadSource.Dead_Loads).Execute();

        public IReadOnlyList<UserLoad> LiveLoads => mLoads.Where(l => l.Source == LoadSource.Live_Loads).Execute();

        public IReadOnlyList<UserLoad> LoadsBySource(LoadSource ls) => mLoads.Where(l => l.Source == ls).Execute();

        public UserLoad FindLoadByName(UserLoad load) => FindLoadByName(load.Source, load.Name);

        public UserLoad FindLoadByName(LoadSource loadSource, string loadName)
        {
            // Matches within one source only and ignores case under the current culture, so "Roof"
            // and "ROOF" for the same source match, while the same name under another source does
            // not.
            return mLoads.FirstOrDefault(l => l.Source == loadSource &&
                                              string.Equals(l.Name, loadName, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Returns null on success, or a message saying why the load was not added. The definition
        /// check runs first, so a confirmed replacement deletes and saves only after it passes.
        /// </summary>
        public string AddLoad(UserLoad load)
        {
            // Checks the definition first, so a duplicate definition is rejected before the user
            // is asked anything or the file is changed.
            var errorMessage = CanAdd(load);
            if (errorMessage != null)
            {
                return errorMessage;
            }

            // May prompt the user; on a confirmed replacement the old load is deleted and saved
            // here, before the new one is added.
            errorMessage = ReplaceExisting(load);
            if (errorMessage != null)
            {
                return errorMessage;
            }

            // The new load goes last in the list, then the whole list is written, so a replacement
            // causes two writes.
            mLoads.Add(load);
            SaveChanges();
            return null;
        }

        public bool DeleteLoad(UserLoad load)
        {
            // Removes every entry equal to load under ==, and saves only when something was
            // removed, so a miss leaves the file untouched.
            if (mLoads.RemoveAll(l => l == load) > 0)
            {
                SaveChanges();
                return true;
            }

            return false;
        }
        
        private string ReplaceExisting(UserLoad load)
        {
            var existingLoad = FindLoadByName(load);
            if (existingLoad == null)
            {
                return null;
            }

            // Answering no leaves the existing load in place and returns a message telling the
            // user how to proceed.
            if (!MessageBoxLink.AskYesOrNo("A load with this name already exists. Would you like to replace it?", Product.Information.Name))
            {
                return "Please change the name or delete the corresponding load before adding a load with the same name.";
            }

            if (!DeleteLoad(existingLoad))
            {
                return "Failed to delete the current load.";
            }

            return null;
        }

        private string CanAdd(UserLoad load)
        {
            var existingLoad = FindLoadByName(load);
            // A load with the same definition is allowed only when it is the same object as the
            // same-named load, since that one is about to be replaced. For example, adding a load
            // equal to an existing "Roof" but named "roof" passes here and goes on to the replace
            // prompt, while an equal load under a different name is rejected.
            if (!mLoads.Any(l => l == load && !ReferenceEquals(l, existingLoad)))
            {
                return null;
            }
            
            return $"A load with the same definition already exists.";
        }

        private void SaveChanges()
        {
            // Without a path the changes stay only in memory, with no error.
            if (mDataPath == null)
            {
                return;
            }

            // create the xml document
            var df = new XElement("UserLoads");
            // Each save writes this version number, whatever format the file was read in.
            df.Add(new XElement("Version", 20201105));
            foreach (var load in mLoads)
            {
                var loadNode = new XElement("UserLoad");
                var name = new XElement("Name", load.Name);
                var source = new XElement("Source", LoadUtilities.LoadHelperSourceName(load.Source));
                var totalLoad = new XElement("TotalLoad", load.Magnitude);
                loadNode.Add(name);
                loadNode.Add(source);
                loadNode.Add(totalLoad);

                // The Select is deferred and runs when its result is added to loadsNode just
                // below.
                var loads = load.Components.Select(l =>
                {
                    var el = new XElement("Load");
                    el.Add(new XElement("Name", l.Name));
                    el.Add(new XElement("Magnitude", l.Magnitude));
                    return el;
                });
                var loadsNode = new XElement("ContributingLoads");
                loadsNode.Add(loads);
                loadNode.Add(loadsNode);

                df.Add(loadNode);
            }

            var doc = new XDocument(df);
            // Overwrites the whole file with the current list.
            doc.Save(mDataPath.FullName);
        }

        #region Fields

        private readonly List<UserLoad> mLoads;

        private FileInfo mDataPath;

        private static UserLoadDatabase mDB;
        #endregion
    }
}
