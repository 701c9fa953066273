using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data
{
    /// <summary>
    /// Represents a collection of BaseData that maintains a list of BaseData objects.
    /// </summary>
    /// <typeparam name="T">A type that supports BaseData</typeparam>
    public abstract class ManagingCollection<T> : DataCollection<T>, IManagingCollection where T : BaseData, new()
    {
        /// <summary>
        /// A prefix used to automatically bul name new elements added to the collection.
        /// For example, the NamePrefix for the nodes is "N". So when a new node is added to the collection it
        /// will be named "N" + xxx, where xxx is some natural number.
        /// </summary>
        /// <remarks>
        /// This is the "private" backing store for NamePrefix. By default, each type provides a default prefix, but
        /// this implementation can also store a custom override. The intentional hiding of the prefix override member
        /// help enfore the idea that default prefixes are not stored in the backing because doing so confused the
        /// serialization functionality. That is, by default, the prefix should not be saved to XML.
        /// </remarks>
        private string mPrefixOverride;

        /// <summary>
        /// The type that this collection belongs to.
        /// </summary>
        protected readonly string mTypeName;

        /// <summary>
        /// When true, all names must be unique within a project.
        /// </summary>
        private readonly bool mEnforceUniqueNames;

		/// <summary>
		/// The prefix used and defined by the default implementation, regardless of the presence of an override.
		/// </summary>
		protected abstract string DefaultPrefix { get; }

        /// <summary>
        /// Intended to be called from IsValid at the right time (yikes! that's bad design...sorry).
        /// </summary>
        /// <param name="iObject">A BaseData object</param>
        /// <param name="jObject">Another BaseData object</param>
        /// <returns>Any string when the validation fails or null otherwise.</returns>
        protected abstract string Validate(T iObject, T jObject);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="typeName">The name of the type being managed in this collection.</param>
        public ManagingCollection(string typeName)
        {

            // Asserted because the type name is shown in validation messages such as "Node names
            // must be unique."
            Debugging.AssertString(typeName, "type name can't be empty");
            mPrefixOverride = null;
            mTypeName = typeName;
            // Unique names are enforced unless the two-argument constructor turns this off after
            // chaining here.
            mEnforceUniqueNames = true;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="typeName">The name of the type being managed in this collection.</param>
        /// <param name="enforceUniqueNames">True to enforce unique names, false to disable this check.</param>
        public ManagingCollection(string typeName, bool enforceUniqueNames)
            : this(typeName)
        {
            mEnforceUniqueNames = enforceUniqueNames;
        }

        /// <summary>
        /// Gets or sets the prefix used to determine the next automatically generated name for newly added BaseData in the collection.
        /// </summary>
        public string NamePrefix
        {
            get
            {
                // With no override stored, the default prefix is returned; it is never copied into
                // the override field.
                return mPrefixOverride ?? DefaultPrefix;
            }
            set
            {
                Debugging.AssertString(value, "name prefix can't be empty");
                mPrefixOverride = value;

                // if someone sets the prefix back to its default value, we'll treat that as an
                // intent to clear the override and return the prefix to its default setting.
                if (mPrefixOverride == DefaultPrefix)
                {
                    // Setting the default value explicitly clears the override, so a default
                    // prefix is never kept as an override.
                    mPrefixOverride = null;
                }
            }
        }

        /// <summary>
        /// Clears the override and returns the prefix to its default value.
        /// </summary>
        public void ResetNamePrefix()
        {
            mPrefixOverride = null;
        }

        /// <summary>
        /// Returns the next automatically generated name.
        /// </summary>
        /// <remarks> 
        /// v10 returned a string incase the name was more complicated than just a prefix and an index
        /// but the current implementation just uses a prefix and index.
        /// </remarks>
        /// <returns>A string containing the next name to use when inserting new BaseData into the collection.</returns>
        public string NextName()
        {
            return NextName(NamePrefix);
        }

        /// <summary>
        /// Helper function that doesn't depend on state so we can call it in the super constructor.
        /// </summary>
        /// <param name="prefix">The name prefix</param>
        /// <returns>A string containing the next name to use when inserting new BaseData into the collection.</returns>
        protected string NextName(string prefix)
        {
            // Names are the prefix plus a three-digit index, starting at 1 and skipping names
            // already present; with prefix "N" the first is "N001".
            return NameGenerator.Generate(prefix + "{0:000}", this.Select(d => d.Name), true, 1);
        }

        /// <summary>
        /// Attempts to generate the next name from a suggested name. This is the same as NextName except this method first checks 
        /// if the supplied suggestedName is available and then offers it as the next name. Otherwise, it behaves as NextName.
        /// </summary>
        /// <remarks>
        /// This method of generating names seems wrong. NextName should generate the next name in sequence, but this method does not.
        /// We only need this method because of a code smell -- duplicating names should throw an exception, not be caught and handled the
        /// way we currently handle it. Once that is resolved, all calls to NextName should be replaced with calls to NextName and this 
        /// method can be removed. For now, however, this method must exist...so at least it is centralized here.
        /// </remarks>
        /// <param name="suggestedName">The suggested name to use when it won't cause a duplicate name.</param>
        /// <returns>The NextName</returns>
        public string NextNameFromSuggestion(string suggestedName)
        {
            // A suggestion that is free, or that collides but has no recognizable prefix, is
            // returned unchanged.
            string nextName = suggestedName;

            // if they didn't supply any sort of name, just use NextName
            if (string.IsNullOrWhiteSpace(suggestedName))
            {
                nextName = NextName();
            }
            else
            {
                // if the suggestedName would cause a duplicate name and we know that the naming has
                // an indexed prefix that we can increment the index for, do so...again, only recursively 
                // call this method if we change names (to prevent infinite recursion).
                if (NameComparer.WouldDuplicate(this, suggestedName) && NameComparer.HasNamePrefix(suggestedName, out string prefix))
                {
                    // With "N001" and "N004" present, a colliding "N001" becomes "N005"; the
                    // recursion stops once the name no longer duplicates, since each call raises
                    // the index.
                    int next = MaxNameIndex(prefix) + 1;
                    return NextNameFromSuggestion(prefix + next.ToString("000"));
                }
            }

            return nextName;
        }

        /// <summary>
        /// Returns the maximum name index given a specific prefix. This is a helper for NextName.
        /// </summary>
        /// <param name="prefix">The prefix portion of a name, </param>
        /// <returns>If prefix is XX, then XX007 would return 7.</returns>
        public int MaxNameIndex(string prefix)
        {
            return NameComparer.MaxNameIndex(this.Select(d => d.Name), prefix);
        }

        /// <summary>
        /// Gets the first data with the specified name or null if no data can be found.
        /// </summary>
        /// <param name="name">The name of the data to be found.</param>
        /// <returns>The first data with the specified name or null if no data can be found.</returns>
        public T Find(string name)
        {
            // Lookup ignores case, so "n001" finds "N001"; only the first match is returned.
            return this.FirstOrDefault(n => NameComparer.AreEqual(n, name, caseSensitive: false));
        }

        /// <summary>
        /// Checks the validity of the specified BaseData before it's added to the collection.
        /// </summary>
        /// <param name="newItem">The new item that will be added to the collection.</param>
        /// <returns>An error message as a string, or null if newItem can be added to the collection.</returns>
        public string Validate(T newItem)
        {
            // The uniqueness check comes first, so a duplicate name is reported before any
            // pairwise rule from the subclass.
            if (mEnforceUniqueNames && NameComparer.WouldDuplicate(this, newItem))
            {
                return string.Format("{0} names must be unique.", mTypeName);
            }

            // Each existing item is checked against the new one; the first failing message wins.
            foreach (T existing in this)
            {
                string msg = Validate(newItem, existing);
                if (msg != null)
                {
                    return msg;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks that the current settings are valid or not.
        /// </summary>
        /// <returns>
        /// If the settings are valid, null is returned. Otherwise, an error message is returned that identifies the 
        /// first problem on which the settings are invalid.
        /// </returns>
        public override string IsValid()
        {
            // self validate -- not really needed, but can't hurt
            string msg = base.IsValid();
            if (msg != null)
            {
				return msg;
            }

            // check names
            if (mEnforceUniqueNames && !NamesAreValid())
			{
				return string.Format("{0} names must be unique.", mTypeName);
			}

            // Items are validated one by one, then each pair (i, j) with j > i is validated once,
            // so the pairwise work grows with the square of the count.
            for (int i = 0; i < this.Count; i++)
            {
                T iObject = this[i];

                // This only works because BaseData.IsValid returns null for objects withOUT a project
                msg = iObject.IsValid();
                if (msg != null)
                {
                    return msg;
                }

                // The pairwise Validate runs with the earlier item first; subclasses see each
                // unordered pair only once.
                for (int j = i + 1; j < this.Count; j++)
                {
                    T jObject = this[j];

                    // delegate to subclasses
                    msg = Validate(iObject, jObject);
                    if (msg != null)
                    {
                        return msg;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Determines if the name of any element in the collection is duplicated by some other element in the collection.
        /// </summary>
        /// <returns>True when the names are unique (how it should be) or false when there duplicates.</returns>
        public bool NamesAreValid()
        {
            return !NameComparer.ContainsDuplicates(this);
        }

        /// <summary>
        /// Attempts to add a new child data to the collection.
        /// </summary>
        /// <param name="toAdd"></param>
        /// <param name="change"></param>
        public void Add(T toAdd, Change change)
        {
            // The item's own validity is checked before collection rules, and the item is added
            // and recorded in the change only if both return null.
            Debugging.AssertObject(toAdd, string.Format("toAdd sent to {0} Add", mTypeName));

            // self check
            change.ErrorMsg = toAdd.IsValid();
            if (change.ErrorMsg == null)
            {
                // are we ok for adding this child?
                change.ErrorMsg = Validate(toAdd);
                if (change.ErrorMsg == null)
                {
                    // set change data
                    Add(toAdd);
                    change.Add(toAdd);
                }
            }
        }

        /// <summary>
        /// Attempts to add new children to the collection.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="change"></param>
        public void AddRange(IEnumerable<T> items, Change change)
        {
            Debugging.AssertObject(items, string.Format("items sent to {0} AddRange", mTypeName));
            // Stops at the first failure; items added before it stay in the collection and in the
            // change.
            foreach (T toAdd in items)
            {
                Add(toAdd, change);
                if (change.ErrorMsg != null)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Attemps to remove a child from the database.
        /// </summary>
        /// <param name="toRemove"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        public bool Remove(T toRemove, Change change)
        {
            Debugging.AssertObject(toRemove, string.Format("toRemove sent to {0} Remove", mTypeName));

            // is it ok to remove?
            if (Remove(toRemove))
            {
                // set change data
                change.Remove(toRemove);
                return true;
            }
            // found the data?
            change.ErrorMsg = string.Format("{0} to remove does not exist.", mTypeName);

            return false;
        }

        /// <summary>
        /// Modifies a single IBaseData within the collection.
        /// </summary>
        /// <param name="original">The original data.</param>
        /// <param name="template">The new data</param>
        /// <param name="change">Stores information about the change.</param>
        public virtual void Modify(T original, T template, Change change)
        {
            // A single edit is wrapped in a modification set so it takes the same path as batch
            // edits.
            ModificationSet<T> data = ModificationSet.Create(original, template);
            Modify(data, change);
        }

        /// <summary>
        /// Attempts to modify the collection.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="change"></param>
        public virtual void Modify(ModificationSet<T> data, Change change)
        {
            // The function name is built from the type name, for example "ValidateNodes", and is
            // used only in assertion messages.
            ManagingCollection.ModifyData(data, change, this, $"Validate{mTypeName}s", IsValid);
        }

        public Type DataType => typeof(T);
    }

    /// <summary>
    /// Holds common functionality shared by generic types.
    /// </summary>
    public static class ManagingCollection
    {
        public static void ModifyData<T>(ModificationSet<T> data, Change change, IEnumerable<T> collection, string specificFunctionName, Func<string> finalValidation) where T : BaseData
        {
            // Holds the originals that passed checking, in order; u is only handed to the change
            // when every pair and the final check pass.
            BaseData[] u = new BaseData[data.Count];
            int i = 0;
            foreach (ModificationPair<T> pair in data)
			{
				T original = pair.Original;
				T template = pair.Template;
            
                // check input params
				Debugging.AssertObject(original, $"original sent to {specificFunctionName}");
				Debugging.AssertObject(template, $"template sent to {specificFunctionName}");
				// Each original must already be in the collection; the template itself is never
				// inserted.
				Debugging.AssertCondition(collection.Contains(original), $"unknown original sent to {specificFunctionName}");

                // is template valid?
				change.ErrorMsg = template.IsValid();
				if (change.ErrorMsg != null)
				{
					break;
				}

                // modify control
				original.PrivateProjectAssignment(template);

                // is the new control really ok?
				change.ErrorMsg = original.IsValid();
				if (change.ErrorMsg != null)
				{
					break;
				}

                // set change data
				u[i++] = original;
			}

            if (change.ErrorMsg == null)
			{
				// The collection-wide check runs only after all pairs are applied, because
				// uniqueness and pairwise rules depend on the new values.
				change.ErrorMsg = finalValidation();
				if (change.ErrorMsg == null)
				{
					change.ModifyRange(u);
				}
			}
		}
	}
}
