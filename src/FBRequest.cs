/*
 * Holds the fields of one social request, such as sender, message, item or voucher and amount,
 * with two enums that classify the request and what it carries. It only stores values; nothing
 * here parses, validates or sends them.
 */
using UnityEngine;

public class FBRequest {

		string id;

		string applicationName;

		string applicationNamespace;

		string applicationID;

		string fromName;

		string fromID;

		string message;

		string createdTime;

		string data;

		string item;

		string voucher;

		/// <summary>
		/// Amount is 0 until it is set. The string fields start as null, isInvite starts as false,
		/// and the enum fields start at their first members, Ask and SpeedUp.
		/// </summary>
		int amount = 0;

		/// <summary>
		/// Kept separately from RequestType: setting IsInvite does not change RequestType, and
		/// setting RequestType to Invite does not set IsInvite.
		/// </summary>
		bool isInvite;

		RequestTypes requestType;

		ObjectTypes objectType;

		public enum RequestTypes
		{
				Ask,
				Send,
				Invite
		}

		public enum ObjectTypes
		{
				SpeedUp,
				Item,
				Voucher,
				Pearls,
				Gems
		}


	
		#region public methods
	
		public string ID {
				get { return this.id; }
				set { id = value; }
		}

		public string ApplicationName {
				get { return this.applicationName; }
				set { applicationName = value; }
		}

		public string ApplicationNamespace {
				get { return this.applicationNamespace; }
				set { applicationNamespace = value; }
		}

		public string ApplicationID {
				get { return this.applicationID; }
				set { applicationID = value; }
		}

		public string FromName {
				get { return this.fromName; }
				set { fromName = value; }
		}

		public string FromID {
				get { return this.fromID; }
				set { fromID = value; }
		}

		public string Message {
				get { return this.message; }
				set { message = value; }
		}

		public string CreatedTime {
				get { return this.createdTime; }
				set { createdTime = value; }
		}

		public string Data {
				get { return this.data; }
				set { data = value; }
		}

		public string Item {
				get { return this.item; }
				set { item = value; }
		}

		public string Voucher {
				get { return this.voucher; }
				set { voucher = value; }
		}

		public int Amount {
				get { return this.amount; }
				set { amount = value; }
		}

		public bool IsInvite {
				get { return this.isInvite; }
				set { isInvite = value; }
		}

		public RequestTypes RequestType {
				get { return this.requestType; }
				set { requestType = value; }
		}

		public ObjectTypes ObjectType {
				get { return this.objectType; }
				set { objectType = value; }
		}

		#endregion
}
