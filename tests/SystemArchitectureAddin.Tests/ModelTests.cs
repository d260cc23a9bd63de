/*
 * Tests the technology and model-template callbacks. The shared add-in returns no technology,
 * while a new Main created after startTrial(0) returns technology XML whose Model element points
 * at strLibraryLocation. The template callback returns the library only for that exact location,
 * so both tests share the constant.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace SystemArchitectureAddin.Tests
{
    public class ModelTests : AddinTest
    {
        private const string strLibraryLocation = "SystemArchitecture\\SystemArchitectureLibrary.xml";

        [Fact]
        public void technologyComesWithALicenceOnly()
        {
            Assert.Equal("", objAddin.EA_OnInitializeTechnologies(objProject));

            startTrial(0);
            string strTechnology = null;
            // answerDialogs here only absorbs any dialogs; the result is captured through the
            // lambda.
            answerDialogs(() => strTechnology = new Main().EA_OnInitializeTechnologies(objProject));

            XElement xmlTechnology = XDocument.Parse(strTechnology).Root;
            Assert.Equal("SA", xmlTechnology.Element("Documentation").Attribute("id").Value);
            Assert.Equal(strLibraryLocation, xmlTechnology.Descendants("Model").Single().Attribute("location").Value);
        }

        [Fact]
        public void modelTemplateIsTheLibraryForItsLocation()
        {
            // Matching on LocalName finds the Package element whatever XML namespace the library
            // uses.
            XDocument xmlLibrary = XDocument.Parse(objAddin.EA_OnRetrieveModelTemplate(objProject, strLibraryLocation));
            Assert.Equal("System Architecture Library",
                xmlLibrary.Descendants().First(x => x.Name.LocalName == "Package").Attribute("name").Value);

            // Changing either the folder or the file name, or passing an empty location, returns
            // an empty string.
            Assert.Equal("", objAddin.EA_OnRetrieveModelTemplate(objProject, "SystemArchitecture\\Other.xml"));
            Assert.Equal("", objAddin.EA_OnRetrieveModelTemplate(objProject, "Other\\SystemArchitectureLibrary.xml"));
            Assert.Equal("", objAddin.EA_OnRetrieveModelTemplate(objProject, ""));
        }
    }
}
