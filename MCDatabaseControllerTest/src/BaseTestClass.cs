/*
 * Gives each MSTest test class that derives from it a fresh copy of a test database and an open
 * QbaseController on it. Class setup deletes earlier export files. Before each test,
 * TestDatabase.qpd is replaced by a copy of Generic.qpd and a controller is opened on it; after
 * each test, that controller is closed. The controller sits in a static field, so every instance
 * and derived class shares one handle. Reopen lets a test close and reopen the same file partway
 * through.
 */
using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using MCDatabaseController.QbaseHandlers;


namespace MCDatabaseControllerTest
{
    [TestClass]
    public class BaseTestClass
    {
        #region Fields

        /// <summary>
        /// Static, so the instance property, Reopen and the static class cleanup all see the same
        /// controller.
        /// </summary>
        private static QbaseController qbaseController;
        private TestContext testContextInstance;

        /// <summary>
        /// Static but assigned in the constructor; MSTest builds a new instance for each test, so
        /// it is set before MyTestInitialize reads it.
        /// </summary>
        static string testFolderDatabases;

        #endregion

        #region Construction

        public BaseTestClass()
        {
            testFolderDatabases = AppDomain.CurrentDomain.BaseDirectory + @"\..\..\..\Databases\";
        }

        #endregion

        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext
        {
            get
            {
                return testContextInstance;
            }
            set
            {
                testContextInstance = value;
            }
        }

        #region Properties

        public QbaseController QbaseController
        {
            get
            {
                return qbaseController;
            }
            set
            {
                qbaseController = value;
            }
        }
        #endregion

        #region Methods

        [ClassInitialize]
        public static void MyClassInitialize(TestContext testContext)
        {
            // Remove previously exported files.
            string[] exportedFiles = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + @"\..\..\..\MCDatabaseController\MCDatabaseControllerTest\Databases\Exports\");
            // Only files directly in the folder are listed; Directory.GetFiles throws if the
            // folder does not exist, which fails class setup.
            for (int i = 0; i < exportedFiles.Length; i++)
            {
                if (File.Exists(exportedFiles[i]))
                {
                    File.Delete(exportedFiles[i]);
                }
            }
        }

        [ClassCleanup]
        public static void MyClassCleanup()
        {
            // Normally null here because MyTestCleanup clears it after each test; the check keeps
            // class cleanup from throwing in that case.
            if (qbaseController != null)
            {
                qbaseController.CloseQbaseFile();
                qbaseController = null;
            }
        }

        [TestInitialize]
        public void MyTestInitialize()
        {
            // Delete current testfile, if exists and replace with a fresh copy of "Generic".
            string Path = testFolderDatabases + @"TestDatabase.qpd";
            // Deleting first lets File.Copy run without overwriting; any IO error is swallowed, so
            // the controller below is opened on whatever is at Path, if anything.
            try
            {
                if (System.IO.File.Exists(Path))
                {
                    System.IO.File.Delete(Path);
                }
                string SourceFile = testFolderDatabases + @"Generic.qpd";
                if (System.IO.File.Exists(SourceFile))
                {
                    System.IO.File.Copy(SourceFile, Path);
                }
            }
            catch (Exception)
            {
                
            }
            QbaseController = new QbaseController(Path, false, null, null);
        }

        /// <summary>
        /// Closes the test database and opens it again, so that what a job wrote is read from the
        /// file.
        /// </summary>
        protected void Reopen()
        {
            // Closing first releases the file before a new controller opens the same path.
            QbaseController.CloseQbaseFile();
            QbaseController = new QbaseController(testFolderDatabases + @"TestDatabase.qpd", false, null, null);
        }

        [TestCleanup]
        public void MyTestCleanup()
        {
            // Shut down 
            QbaseController.CloseQbaseFile();
            QbaseController = null;
        }

        #endregion
    }
}
