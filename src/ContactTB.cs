/*
 * Holds one address-book contact as plain string fields and writes it as a single Contact element
 * to an XmlWriter. The LDIF conversion handler in FormMain creates a new instance for each record
 * and assigns fields by attribute name. It then calls WriteXML inside an open Contacts element and
 * replaces the instance. Empty fields are left out of the output, so each element carries only
 * what the record supplied.
 */
using System;
using System.Xml;


namespace Conversions
{
	/// <summary>
	/// Handles individual contacts in Thunderbird
	/// </summary>
	class ContactTB
	{
		#region "fields"
		/// <summary>
		/// Every field starts as an empty string rather than null because WriteXML calls Equals on
		/// each one, and a null assigned here would throw there. The conversion handler also checks
		/// dn to decide whether a last record is still waiting to be written.
		/// </summary>
		public string dn = "";
		public string givenName = "";
		public string sn = "";
		public string cn = "";
		public string mozillaNickname = "";
		public string mail = "";
		public string mozillaSecondEmail = "";
		/// <summary>
		/// Kept as the raw text from the record; nothing here parses or validates it.
		/// </summary>
		public string modifytimestamp = "";
		public string telephoneNumber = "";			// work
		public string homePhone = "";				// home
		public string fax = "";						// work fax
		public string pager = "";
		public string mobile = "";
		public string homeStreet = "";
		public string mozillaHomeStreet2 = "";
		public string mozillaHomeLocalityName = "";
		public string mozillaHomeState = "";
		public string mozillaHomePostalCode = "";	// home
		public string mozillaHomeCountryName = "";
		public string street = "";
		public string mozillaWorkStreet2 = "";
		public string l = "";						// yes, the letter l
		public string st = "";
		public string postalCode = "";				// work
		public string c = "";						// the country
		public string title = "";
		public string department = "";
		public string company = "";
		public string mozillaWorkUrl = "";
		public string mozillaHomeUrl = "";
		public string mozillaCustom1 = "";
		public string mozillaCustom2 = "";
		public string mozillaCustom3 = "";
		public string mozillaCustom4 = "";
		public string description = "";
		#endregion
		
		#region "methods"
		/// <summary>
		/// Writes the element at the writer's current position and leaves the writer open and
		/// unflushed. The caller must open the enclosing element beforehand and close the writer
		/// afterwards.
		/// </summary>
		public void WriteXML(XmlWriter xmlwriter)
		{
			xmlwriter.WriteStartElement("Contact");
				// Always written, even when both name parts are empty. With sn "Smith" and
				// givenName "Ann" this gives "Smith, Ann"; with both empty it still gives ", ".
				xmlwriter.WriteElementString("FileAsPO", sn + ", " + givenName);
				// Also always written, so an empty dn produces an empty FileAsTB element.
				xmlwriter.WriteElementString("FileAsTB", dn);
				// From here on, each child element appears only when its field is non-empty, and
				// always in this fixed order.
				if(!givenName.Equals(""))
					xmlwriter.WriteElementString("FirstName", givenName);
				if(!sn.Equals(""))
					xmlwriter.WriteElementString("LastName", sn);
				if(!cn.Equals(""))
					xmlwriter.WriteElementString("DisplayName", cn);
				if(!mozillaNickname.Equals(""))
					xmlwriter.WriteElementString("Nickname", mozillaNickname);
				if(!mail.Equals(""))
					xmlwriter.WriteElementString("Email1Address", mail);
				if(!mozillaSecondEmail.Equals(""))
					xmlwriter.WriteElementString("Email2Address", mozillaSecondEmail);
				if(!modifytimestamp.Equals(""))
					xmlwriter.WriteElementString("ModifyTimeStamp", modifytimestamp);
				if(!telephoneNumber.Equals(""))
					xmlwriter.WriteElementString("BusinessTelephoneNumber", telephoneNumber);
				if(!homePhone.Equals(""))
					xmlwriter.WriteElementString("HomeTelephoneNumber", homePhone);
				if(!fax.Equals(""))
					xmlwriter.WriteElementString("BusinessFaxNumber", fax);
				if(!pager.Equals(""))
					xmlwriter.WriteElementString("PagerNumber", pager);
				if(!mobile.Equals(""))
					xmlwriter.WriteElementString("MobileTelephoneNumber", mobile);
				if(!homeStreet.Equals(""))
					xmlwriter.WriteElementString("HomeAddressStreet", homeStreet);
				if(!mozillaHomeStreet2.Equals(""))
					xmlwriter.WriteElementString("HomeAddressStreet2", mozillaHomeStreet2);
				if(!mozillaHomeLocalityName.Equals(""))
					xmlwriter.WriteElementString("HomeAddressCity", mozillaHomeLocalityName);
				if(!mozillaHomeState.Equals(""))
					xmlwriter.WriteElementString("HomeAddressState", mozillaHomeState);
				if(!mozillaHomePostalCode.Equals(""))
					xmlwriter.WriteElementString("HomeAddressPostalCode", mozillaHomePostalCode);
				if(!mozillaHomeCountryName.Equals(""))
					xmlwriter.WriteElementString("HomeAddressCountry", mozillaHomeCountryName);
				if(!street.Equals(""))
					xmlwriter.WriteElementString("BusinessAddressStreet", street);
				if(!mozillaWorkStreet2.Equals(""))
					xmlwriter.WriteElementString("BusinessAddressStreet2", mozillaWorkStreet2);
				if(!l.Equals(""))
					xmlwriter.WriteElementString("BusinessAddressCity", l);
				if(!st.Equals(""))
					xmlwriter.WriteElementString("BusinessAddressState", st);
				if(!postalCode.Equals(""))
					xmlwriter.WriteElementString("BusinessAddressPostalCode", postalCode);
				if(!c.Equals(""))
					xmlwriter.WriteElementString("BusinessAddressCountry", c);
				if(!title.Equals(""))
					xmlwriter.WriteElementString("Title", title);
				if(!department.Equals(""))
					xmlwriter.WriteElementString("Department", department);
				if(!company.Equals(""))
					xmlwriter.WriteElementString("CompanyName", company);
				if(!mozillaWorkUrl.Equals(""))
					xmlwriter.WriteElementString("BusinessUrl", mozillaWorkUrl);
				if(!mozillaHomeUrl.Equals(""))
					xmlwriter.WriteElementString("HomeUrl", mozillaHomeUrl);
				if(!mozillaCustom1.Equals(""))
					xmlwriter.WriteElementString("Custom1", mozillaCustom1);
				if(!mozillaCustom2.Equals(""))
					xmlwriter.WriteElementString("Custom2", mozillaCustom2);
				if(!mozillaCustom3.Equals(""))
					xmlwriter.WriteElementString("Custom3", mozillaCustom3);
				if(!mozillaCustom4.Equals(""))
					xmlwriter.WriteElementString("Custom4", mozillaCustom4);
				// The free-text description is written under the element name Body.
				if(!description.Equals(""))
					xmlwriter.WriteElementString("Body", description);
			 
				// Closes Contact so that the next call starts a sibling element rather than one
				// nested inside this contact.
				xmlwriter.WriteEndElement();
		}
		#endregion
	}
}
