/*
 * Declares a test class with no tests of its own that inherits the shared database, view model and
 * product list from BaseTest.
 */
using GarnoNex.Models;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using MCDatabaseController.Models.OverridedMagiQpd;
using GarnoNex.ViewModels.GeneralViewModels;

namespace IntegrationTests
{
    [TestClass]
    public class CodeStructTests : BaseTest
    {
    }
}
