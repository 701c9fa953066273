using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace IXRARIX.Core.Licensing
{
	/// <summary>
	/// Messages pushed to the customer (such as an available update), kept with the time they were
	/// given in the customer data folder, so the customer is not told again for a while.
	/// </summary>
	public static class PushCommunications
	{
		const string FileName = "PushMessage.xml";
		static readonly TimeSpan sRecent = TimeSpan.FromDays(7);

		/// <summary>True when a message was pushed within the last seven days.</summary>
		public static bool HadRecentMessage()
		{
			var path = DataFolders.GetCustomerFilePath(FileName);
			if (!File.Exists(path))
				return false;
			var time = DateTime.Parse((string)XDocument.Load(path).Root.Attribute("Time"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			return DateTime.UtcNow - time < sRecent;
		}

		public static void SetUpdateMessage(string message)
		{
			new XDocument(new XElement("PushMessage",
				new XAttribute("Time", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture)),
				message)).Save(DataFolders.GetCustomerFilePath(FileName));
		}
	}
}
