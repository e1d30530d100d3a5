/*
 * Tests the main window end to end: each test writes an LDIF file to a fresh temporary folder,
 * sets both path boxes, clicks a button and reads the file named by the output box. xUnit builds a
 * new instance per test, so the constructor's folder and shown form exist before each test, and
 * Dispose removes both afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace Conversions.Tests
{
	/// <summary>
	/// Drives the shown window as a user would: set the two paths, click a button, read the file
	/// that it wrote.
	/// </summary>
	public class FormMainTests : IDisposable
	{
		/// <summary>
		/// A random folder name keeps each instance's files apart from other runs.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		readonly FormMain form = new FormMain();

		public FormMainTests()
		{
			Directory.CreateDirectory(dir);
			// The form is shown because PerformClick only raises Click on a control that can be
			// selected.
			form.Show();
		}

		public void Dispose()
		{
			form.Dispose();
			Directory.Delete(dir, true);
		}

		#region "helpers"
		string Click(string button, string inputPath, string outputName)
		{
			form.Controls["textBoxInput"].Text = inputPath;
			form.Controls["textBoxOutput"].Text = Path.Combine(dir, outputName);
			((Button)form.Controls[button]).PerformClick();
			// The output box's text after the click is the path the callers open as the written
			// file.
			return form.Controls["textBoxOutput"].Text;
		}

		XElement[] ConvertLdif(string ldif)
		{
			string inputPath = Path.Combine(dir, "in.ldif");
			File.WriteAllText(inputPath, ldif);
			return XDocument.Load(Click("buttonLdif2Xml", inputPath, "out.xml")).Root.Elements("Contact").ToArray();
		}
		#endregion

		#region "tests"
		[Fact]
		public void StartShowsTextsAndDefaultPaths()
		{
			Assert.Equal("Conversions", form.Text);
			Assert.Equal("Input file:", form.Controls["labelInput"].Text);
			Assert.Equal("Convert", form.Controls["buttonLdif2Xml"].Text);
			string documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			Assert.StartsWith(documents, form.Controls["textBoxInput"].Text);
			Assert.EndsWith("thunder-export.ldif", form.Controls["textBoxInput"].Text);
			Assert.StartsWith(documents, form.Controls["textBoxOutput"].Text);
			Assert.EndsWith("thunder-export.xml", form.Controls["textBoxOutput"].Text);
		}

		[Fact]
		public void ConvertWritesOneContactPerRecord()
		{
			string encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes("Café"));
			// The base64 description is folded onto a continuation line that starts with a space.
			// The test expects it unfolded and decoded into Body, with only the first of the two
			// timestamp spellings kept.
			XElement[] contacts = ConvertLdif("dn: cn=Anna Smith\nobjectclass: top\ngivenName: Anna\nsn: Smith\n"
				+ "description:: " + encoded.Substring(0, 4) + "\n " + encoded.Substring(4) + "\nmodifytimestamp: 1\nmodifyTimeStamp: 2\n\n"
				+ "dn: cn=Bob\ngivenName: Bob\n\n");

			Assert.Equal(2, contacts.Length);
			// Fields must come in this order, with no element for objectclass; FileAsPO is the
			// last name, a comma, then the first name.
			Assert.Equal(new[] { "FileAsPO", "FileAsTB", "FirstName", "LastName", "ModifyTimeStamp", "Body" },
				contacts[0].Elements().Select(e => e.Name.LocalName));
			Assert.Equal("Smith, Anna", (string)contacts[0].Element("FileAsPO"));
			Assert.Equal("cn=Anna Smith", (string)contacts[0].Element("FileAsTB"));
			Assert.Equal("Café", (string)contacts[0].Element("Body"));
			Assert.Equal("1", (string)contacts[0].Element("ModifyTimeStamp"));
			Assert.Equal("Bob", (string)contacts[1].Element("FirstName"));
		}

		[Fact]
		public void ConvertKeepsEmptyValuesAndTheLastRecordWithoutBlankLine()
		{
			// An empty description must produce no Body, and a last record with no closing blank
			// line must still be kept.
			XElement[] contacts = ConvertLdif("dn: cn=Anna\ndescription:\ngivenName: Anna\n\ndn: cn=Bob\ngivenName: Bob");

			Assert.Equal(2, contacts.Length);
			Assert.Null(contacts[0].Element("Body"));
			Assert.Equal("Anna", (string)contacts[0].Element("FirstName"));
			Assert.Equal("Bob", (string)contacts[1].Element("FirstName"));
		}

		[Fact]
		public void ParseWritesNameValueLinesPerContact()
		{
			// The first record has no dn, which the expected FileAsTB line shows as two quote
			// marks.
			ConvertLdif("givenName: Anna\n\ndn: cn=Bob\ngivenName: Bob\n\n");

			// buttonParse1 reads the XML just written, then writes a header line followed by name
			// = value lines and a blank line for each contact.
			Assert.Equal(new[] { "This is my file with PO sets.",
					"FileAsPO = , Anna", "FileAsTB = \"\"", "FirstName = Anna", "",
					"FileAsPO = , Bob", "FileAsTB = cn=Bob", "FirstName = Bob", "" },
				File.ReadAllLines(Click("buttonParse1", Path.Combine(dir, "out.xml"), "out.txt")));
		}
		#endregion
	}
}
