/*
 * Links an account, by int AccountId, to a contact record, by string ContactDocId, and carries a
 * remark, a delete flag and creation and modification stamps. The properties only store and return
 * values; an unset DateTime reads as DateTime.MinValue and an unset int as 0.
 */
using System;

namespace CoreEntity.Entity
{
	[Serializable]
	public class ContactRelateAccount
	{
		public ContactRelateAccount()
		{}
		#region Model
		private int _accountid;
		private string _contactdocid;
		private string _remark;
		/// <summary>
		/// IsDelete is a bool, so a newly created instance starts with it set to false.
		/// </summary>
		private bool _isdelete;
		private int _creationperson;
		private DateTime _creationdate;
		private int _lastmodifiedperson;
		private DateTime _lastmodified;
		public int AccountId
		{
			set{ _accountid=value;}
			get{return _accountid;}
		}
		public string ContactDocId
		{
			set{ _contactdocid=value;}
			get{return _contactdocid;}
		}
		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}
		public bool IsDelete
		{
			set{ _isdelete=value;}
			get{return _isdelete;}
		}
		public int CreationPerson
		{
			set{ _creationperson=value;}
			get{return _creationperson;}
		}
		public DateTime CreationDate
		{
			set{ _creationdate=value;}
			get{return _creationdate;}
		}
		public int LastModifiedPerson
		{
			set{ _lastmodifiedperson=value;}
			get{return _lastmodifiedperson;}
		}
		public DateTime LastModified
		{
			set{ _lastmodified=value;}
			get{return _lastmodified;}
		}
		#endregion Model

	}
}
