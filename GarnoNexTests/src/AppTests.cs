/*
 * Checks that App.GetDataBaseVersion turns a dotted release string into a seven-digit code: the
 * year, then the minor number as two digits, then the patch number as one digit, with 0 when there
 * is none.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GarnoNex.Tests {
  [TestClass]
  public class AppTests {
    [TestMethod]
    public void GetDataBaseVersionTest() {
      Assert.AreEqual("2021060", App.GetDataBaseVersion("2021.6"));
      Assert.AreEqual("2021021", App.GetDataBaseVersion("2021.2.1"));
      // Trailing text such as "beta" is expected to be ignored, whether attached directly (here)
      // or after a space (last case).
      Assert.AreEqual("2021021", App.GetDataBaseVersion("2021.2.1beta"));
      Assert.AreEqual("2021020", App.GetDataBaseVersion("2021.2"));
      Assert.AreEqual("2020100", App.GetDataBaseVersion("2020.10"));
      Assert.AreEqual("2020102", App.GetDataBaseVersion("2020.10.2"));
      Assert.AreEqual("2020100", App.GetDataBaseVersion("2020.10 beta23"));
    }
  }
}
