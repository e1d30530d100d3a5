using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Xml;

namespace Conversions
{
	public class FormMain : System.Windows.Forms.Form
	{
		#region Designer

		private System.Windows.Forms.Button buttonLdif2Xml;
		private System.Windows.Forms.Label labelConvertLdif2Xml;
		private System.Windows.Forms.Label labelInput;
		private System.Windows.Forms.TextBox textBoxInput;
		private System.Windows.Forms.TextBox textBoxOutput;
		private System.Windows.Forms.Label labelOutput;
		private System.Windows.Forms.Button buttonParse1;
		private System.Windows.Forms.Label labelParse1;
		private System.ComponentModel.IContainer components = null;
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
			this.buttonLdif2Xml = new System.Windows.Forms.Button();
			this.labelConvertLdif2Xml = new System.Windows.Forms.Label();
			this.labelInput = new System.Windows.Forms.Label();
			this.textBoxInput = new System.Windows.Forms.TextBox();
			this.textBoxOutput = new System.Windows.Forms.TextBox();
			this.labelOutput = new System.Windows.Forms.Label();
			this.buttonParse1 = new System.Windows.Forms.Button();
			this.labelParse1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonLdif2Xml
			// 
			resources.ApplyResources(this.buttonLdif2Xml, "buttonLdif2Xml");
			this.buttonLdif2Xml.Name = "buttonLdif2Xml";
			this.buttonLdif2Xml.UseVisualStyleBackColor = true;
			this.buttonLdif2Xml.Click += new System.EventHandler(this.buttonLdif2Xml_Click);
			// 
			// labelConvertLdif2Xml
			// 
			resources.ApplyResources(this.labelConvertLdif2Xml, "labelConvertLdif2Xml");
			this.labelConvertLdif2Xml.Name = "labelConvertLdif2Xml";
			// 
			// labelInput
			// 
			resources.ApplyResources(this.labelInput, "labelInput");
			this.labelInput.Name = "labelInput";
			// 
			// textBoxInput
			// 
			resources.ApplyResources(this.textBoxInput, "textBoxInput");
			this.textBoxInput.Name = "textBoxInput";
			// 
			// textBoxOutput
			// 
			resources.ApplyResources(this.textBoxOutput, "textBoxOutput");
			this.textBoxOutput.Name = "textBoxOutput";
			// 
			// labelOutput
			// 
			resources.ApplyResources(this.labelOutput, "labelOutput");
			this.labelOutput.Name = "labelOutput";
			// 
			// buttonParse1
			// 
			resources.ApplyResources(this.buttonParse1, "buttonParse1");
			this.buttonParse1.Name = "buttonParse1";
			this.buttonParse1.UseVisualStyleBackColor = true;
			this.buttonParse1.Click += new System.EventHandler(this.buttonParse1_Click);
			// 
			// labelParse1
			// 
			resources.ApplyResources(this.labelParse1, "labelParse1");
			this.labelParse1.Name = "labelParse1";
			// 
			// FormMain
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.textBoxOutput);
			this.Controls.Add(this.labelOutput);
			this.Controls.Add(this.textBoxInput);
			this.Controls.Add(this.labelInput);
			this.Controls.Add(this.labelConvertLdif2Xml);
			this.Controls.Add(this.buttonLdif2Xml);
			this.Controls.Add(this.labelParse1);
			this.Controls.Add(this.buttonParse1);
			this.Name = "FormMain";
			this.Load += new System.EventHandler(this.FormMainLoad);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region "Constructor"
		/// <summary>
		/// Constructor.
		/// </summary>
		public FormMain()
		{
			InitializeComponent();
		}
		#endregion

		#region "handlers"

		/// <summary>
		/// Converts the LDIF file at the input path into a Contacts XML file at the output path. A
		/// contact is written each time a line without a colon is read, and a last record with no
		/// blank line after it is written once the input ends.
		/// </summary>
		void buttonLdif2Xml_Click(object sender, EventArgs e)
		{
			string inputPath = textBoxInput.Text;
			string outputPath = textBoxOutput.Text;

			if (!File.Exists(inputPath))
			{
				MessageBox.Show("File " + inputPath + " does not exist. Enter proper path.", "File does not exist", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			
			XmlWriterSettings xwsettings = new XmlWriterSettings();
			xwsettings.Indent = true;					/// very pretty
			// The writer is opened before the input is read, so the output file is created or
			// overwritten even if parsing later fails.
			XmlWriter w = XmlWriter.Create(outputPath, xwsettings);

			// The matching end tag is written by Close, which closes any elements still open.
			w.WriteStartElement("Contacts");
			
			// read in thunderbird ldif entries from thunder-export.ldif; leaving this block, even
			// by an exception, closes the writer, which also writes the end tags still open
			using(w)
			using(StreamReader sr = File.OpenText(inputPath))
			{
				string s;
				// Fields start as empty strings, and WriteXML leaves out empty fields. A record
				// missing a field therefore produces no element for it.
				ContactTB contact = new ContactTB();
				
				while ((s = sr.ReadLine()) != null)
				{
					// a line starting with a space continues the line before it, less that space
					while(sr.Peek() == ' ')
						s += sr.ReadLine().Substring(1);
					
					// split each line at the : divider
					int delim_pos = s.IndexOf(":");
					
					// if empty line, we are at the end of a record so write this one
					if(delim_pos == -1)
					{
						contact.WriteXML(w);
						// and reset it for the next
						contact = new ContactTB();
					}
					else
					{
						string fieldName = s.Substring(0, delim_pos);
						string fieldValue;
						// A second colon right after the name marks a Base64 value. The value then
						// starts three characters past the first colon ("name:: value"), and a
						// plain value starts two past it ("name: value"). A line that ends right
						// at the colon ("name:") gives an empty value.
						if(s.Length > delim_pos+1 && s.Substring((delim_pos+1), 1).Equals(":"))
						{
							// encoded as UTF 8 with what appears to be Base64 encoding
							string fieldValueEncoded = s.Substring((delim_pos+3));
							// FromBase64String throws FormatException on malformed input, and
							// nothing here catches it.
							byte[] Base64Decoded = Convert.FromBase64String(fieldValueEncoded);
							// decode the UTF-8 bytes
							UTF8Encoding enc = new UTF8Encoding();
							fieldValue = enc.GetString(Base64Decoded);
						}
						else
						{
							fieldValue = s.Length > delim_pos+1 ? s.Substring((delim_pos+2)) : "";
						}
	
						// Names are matched case-sensitively, so "modifyTimeStamp" is skipped
						// while "modifytimestamp" is stored. A name seen twice in one record keeps
						// only its last value.
						switch(fieldName)
						{
							case "dn":
								contact.dn = fieldValue;
								break;
							case "givenName":
								contact.givenName = fieldValue;
								break;
							case "sn":
								contact.sn = fieldValue;
								break;
							case "cn":
								contact.cn = fieldValue;
								break;
							case "mozillaNickname":
								contact.mozillaNickname = fieldValue;
								break;
							case "mail":
								contact.mail = fieldValue;
								break;
							case "mozillaSecondEmail":
								contact.mozillaSecondEmail = fieldValue;
								break;
							case "modifytimestamp":
								contact.modifytimestamp = fieldValue;
								break;
							case "telephoneNumber":
								contact.telephoneNumber = fieldValue;
								break;
							case "homePhone":
								contact.homePhone = fieldValue;
								break;
							case "fax":
								contact.fax = fieldValue;
								break;
							case "pager":
								contact.pager = fieldValue;
								break;
							case "mobile":
								contact.mobile = fieldValue;
								break;
							case "homeStreet":
								contact.homeStreet = fieldValue;
								break;
							case "mozillaHomeStreet2":
								contact.mozillaHomeStreet2 = fieldValue;
								break;
							case "mozillaHomeLocalityName":
								contact.mozillaHomeLocalityName = fieldValue;
								break;
							case "mozillaHomeState":
								contact.mozillaHomeState = fieldValue;
								break;
							case "mozillaHomePostalCode":
								contact.mozillaHomePostalCode = fieldValue;
								break;
							case "mozillaHomeCountryName":
								contact.mozillaHomeCountryName = fieldValue;
								break;
							case "street":
								contact.street = fieldValue;
								break;
							case "mozillaWorkStreet2":
								contact.mozillaWorkStreet2 = fieldValue;
								break;
							case "l":
								contact.l = fieldValue;
								break;
							case "st":
								contact.st = fieldValue;
								break;
							case "postalCode":
								contact.postalCode = fieldValue;
								break;
							case "c":
								contact.c = fieldValue;
								break;
							case "title":
								contact.title = fieldValue;
								break;
							case "department":
								contact.department = fieldValue;
								break;
							case "company":
								contact.company = fieldValue;
								break;
							case "mozillaWorkUrl":
								contact.mozillaWorkUrl = fieldValue;
								break;
							case "mozillaHomeUrl":
								contact.mozillaHomeUrl = fieldValue;
								break;
							case "mozillaCustom1":
								contact.mozillaCustom1 = fieldValue;
								break;
							case "mozillaCustom2":
								contact.mozillaCustom2 = fieldValue;
								break;
							case "mozillaCustom3":
								contact.mozillaCustom3 = fieldValue;
								break;
							case "mozillaCustom4":
								contact.mozillaCustom4 = fieldValue;
								break;
							case "description":
								contact.description = fieldValue;
								break;

							// skip these
							case "objectclass":
								break;
							case "sendmailtoworkaddress":
								break;
							case "xmozillanickname":
								break;
							case "custom4vCardPage":
								break;
							case "modifyTimeStamp":
								break;
							case "helpArray":
								break;
							case "inbox":
								break;
							case "nsAIMId":
								break;
							case "origfirstname":
								break;
							case "origlastname":
								break;
							case "musicArray":
								break;
							case "photoType":
								break;
							case "virtualArray":
								break;

							default:
								break;
						}
					}
				}
				
				// a last record with no blank line after it is still in progress
				if(!contact.dn.Equals(""))
					contact.WriteXML(w);
				
				sr.Close();
			}
			// the writer is already closed here, so these do nothing
			w.Flush();
			w.Close();
		}

		/// <summary>
		/// Reads a Contacts XML file and writes each child element of each Contact as a "name =
		/// value" line, with a blank line after each contact.
		/// </summary>
		void buttonParse1_Click(object sender, EventArgs e)
		{
			string inputPath = textBoxInput.Text;
			string outputPath = textBoxOutput.Text;
			
			if (!File.Exists(inputPath))
			{
				MessageBox.Show("File " + inputPath + " does not exist. Enter proper path.", "File does not exist", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			
			// the settings for the XmlReader
			XmlReaderSettings s = new XmlReaderSettings();
			s.ConformanceLevel = ConformanceLevel.Fragment;			/// parse file fragment
			s.IgnoreWhitespace = true;								/// ignore whitespace in input
			s.IgnoreComments = true;								/// skip comments in input
			
			// create our reader
			XmlReader r = XmlReader.Create(inputPath);
			
			// output file write stream
			using(StreamWriter sw = File.CreateText(outputPath))
			{
				// This header line always comes first in the output file.
				sw.WriteLine("This is my file with PO sets.");
				
				// skip the XML doc type
				r.Read();
				
				// get the first tag, which is <Contacts>
				r.ReadStartElement("Contacts");
				
				// make sure we're at the next one, which is our first <Contact>
				r.Read();
				
				// read the start tags of all <Contact>s
				while(r.IsStartElement())
				{
					// get the <Contact> start tag
					r.ReadStartElement("Contact");
					
					// and make sure on the first element inside <Contact>
					r.Read();
					
					// read until the last element inside <Contact>
					while(r.IsStartElement())
					{
						// get the name of this element, which is one of the PO fields
						string fieldName = r.Name;
						
						// if it's empty, skip it since the IsStartElement will falsely trigger next time
						if(r.IsEmptyElement)
						{
							// An empty element has no end tag to read, so it gets an empty quoted
							// value and a single Read takes the reader past it.
							sw.WriteLine(fieldName + " = \"\"");
							// go to next PO
							r.Read();
						}
						else
						{
							// move past the start tag
							r.ReadStartElement();
							
							// get the PO value
							string fieldValue = r.ReadContentAsString();
							
							// output it
							sw.WriteLine(fieldName + " = " + fieldValue);
							
							// end that PO
							r.ReadEndElement();
						}
						
						// move to next PO
						r.Read();
					}
					
					// The blank line separates one contact's fields from the next.
					sw.WriteLine();
					
					// get us out of there
					r.ReadEndElement();
					
					// move to the next <Contact>
					r.Read();
				}
				
				// close out </Contacts>
				r.ReadEndElement();
				
				// close our input and output
				r.Close();
				sw.Close();
			}
		}
		
		/// <summary>
		/// Fills both paths with default names in the user's Documents folder, so the two buttons
		/// work without typing when those files exist.
		/// </summary>
		void FormMainLoad(object sender, EventArgs e)
		{
			string path = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			textBoxInput.Text = path + "\\thunder-export.ldif";
			textBoxOutput.Text = path + "\\thunder-export.xml";
		}
		#endregion
	}
}
