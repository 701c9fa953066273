/*
 * Keeps the application's report styles in one process-wide instance, split into built-in and
 * customer styles read from a database folder named after the product. LoadDatabase must be called
 * exactly once before Instance is used, and both rules are checked by debug assertions. SetData
 * sorts styles read from XML into the two lists. AddOrUpdateStyle stores a customer copy of a
 * style and refuses names already taken by built-in styles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

using IXRARIX.Core.Utility;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    public class ReportStyleManager : BaseReportStyleManager
    {
        private static ReportStyleManager mDB;

        public static IReadOnlyList<BaseDataError> LoadDatabase(String productName)
        {
            Debugging.AssertString(productName, "product name must be specified");
            Debugging.AssertCondition(mDB == null, "LoadDatabase should only be called once.");

            // The folder name is the product name plus " Reports", so "Foundation" gives
            // "Foundation Reports".
            mDB = new ReportStyleManager(productName + " Reports");

            return mDB.ReadDatabase();
        }

        public static ReportStyleManager Instance
        {
            get
            {
                Debugging.AssertObject(mDB, "Must load report styles before using them.");

                return mDB;
            }
        }
        
        private ReportStyleManager(String databaseFolder)  
            : base(databaseFolder)
        {
        }

        protected override void SetData(Boolean user, XElement parent, FileInfo fileInfo)
        {
            // Only the location of the user style file is remembered.
            if (user)
                mUserPath = fileInfo;

            foreach (XElement xeleType in parent.Elements(ElementName))
            {
                // Each style element becomes a TextReport, marked as a customer or built-in style
                // according to which file it came from.
                TextReport r = new TextReport(null, user ? ReportStatus.CustomerStyle : ReportStatus.IXRARIXStyle);
                r.ReadStyle(xeleType);
                if (user)
                    mCustomerReports.Add(r);
                else
                    mIXRARIXReports.Add(r);
            }
        }

        public override string AddOrUpdateStyle(ITextReport style)
        {
            // The incoming style is copied into a new customer TextReport rather than stored as
            // given.
            var newStyle = new TextReport(null, ReportStatus.CustomerStyle, style);

            // See if we already have a style with this name.
            var other = FindStyleByName(style.Name);
            String error = null;
            // An unused name is added, an existing customer style is modified through ModifyStyle,
            // and a built-in name produces an error message instead.
            if (other == null)
                mCustomerReports.Add(newStyle);
            else if (other.IsCustomerStyle)
                error = ModifyStyle(other, newStyle);
            else
                error = "This name is already used for a built-in style, please use a different name.";

            // The dirty flag is set even when the name-clash error is returned.
            mIsDirty = true;
            return error;
        }
    }
}
