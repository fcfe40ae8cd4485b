/*
 * Sets up shared state for the whole test assembly. Once before any test runs, it copies a test
 * database next to the binaries to a scratch file, points the shared main view model at that copy
 * and loads light product records into a static list that derived test classes read. After all
 * tests it deletes the copy.
 */
using GarnoNex;
using GarnoNex.ViewModels;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.QbaseHandlers;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;

namespace IntegrationTests
{
    [TestClass]
    public class BaseTest
    {
        private static QbaseController qbaseController;
        public static QbaseController QbaseController { get => qbaseController; set => qbaseController = value; }
        public static IEnumerable<MCDatabaseController.Models.Product> products;
        private static string copyFilePath;
        /// <summary>
        /// Static initializers run when the class is first used, so the app and view model exist
        /// before the assembly setup below touches them.
        /// </summary>
        public static App app = new App();
        public static MainVM mainVM = MainVM.Instance;
        public static ProductFactory factory = new ProductFactory();

        [AssemblyInitialize]
        public static void MyClassInitialize(TestContext testContext)
        {
            app.InitializeComponent();
            string testDbLocation = AppDomain.CurrentDomain.BaseDirectory + "\\TestDatabases\\";
            var originalFilePath = testDbLocation + "CodeStructTestBase.qpd";
            copyFilePath = testDbLocation + "Copy.qpd";
            // A copy left by an earlier run is removed first, because File.Copy without the
            // overwrite flag throws when the target exists.
            if (System.IO.File.Exists(copyFilePath))
                System.IO.File.Delete(copyFilePath);
            if (System.IO.File.Exists(originalFilePath))
            {
                System.IO.File.Copy(originalFilePath, copyFilePath);
                // Saves made by tests go to the copy, so the original database file is not changed
                // by a test run.
                mainVM.QbController = new QbaseController(copyFilePath);
                mainVM.Mode = "MultipleProducts";
                mainVM.QbasePath = copyFilePath;
                
            }
             // This runs even when the original file is absent, and then reads through whatever
             // controller mainVM already holds.
             products = mainVM.QbController.ReadLightProducts();
        }
        [AssemblyCleanup]
        public static void MyTestCleanup()
        {
            if (System.IO.File.Exists(copyFilePath))
                System.IO.File.Delete(copyFilePath);
        }
    }
}
