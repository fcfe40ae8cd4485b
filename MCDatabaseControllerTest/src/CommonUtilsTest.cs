/*
 * Checks how CommonUtils.GetPortOrientation classifies a pair of connection points. Each case
 * repositions and re-aims one shared source and one shared target before asserting the expected
 * orientation. Because both objects are reused, each case after the first sets the position and
 * direction of both points again, so no coordinate carries over from an earlier case.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

using MCDatabaseController.Utils;
using MCDatabaseController;
using Qdraw;


namespace MCDatabaseControllerTest
{
  [TestClass]
  public class CommonUtilsTest
  {
    [TestMethod]
    public void Test_GetPortOrientation()
    {
      CQmdConnectionPoint src = new CQmdConnectionPoint();
      // In the first case the target keeps its constructed state, so the source is compared with
      // the target's defaults.
      CQmdConnectionPoint tgt = new CQmdConnectionPoint();
      
      // Front
      src.setPosition(200.0, 0.0, 0.0);
      src.setDirection(1.0, 0.0, 0.0);

      Assert.AreEqual(ConnectionPortOrientation.Front, CommonUtils.GetPortOrientation(src, tgt));


      // Rear
      src.setPosition(200.0, 0.0, 0.0);
      src.setDirection(1.0, 0.0, 0.0);
      tgt.setPosition(-200.0, 0.0, 0.0);
      tgt.setDirection(-1.0, 0.0, 0.0);
      
      Assert.AreEqual(ConnectionPortOrientation.Rear, CommonUtils.GetPortOrientation(src, tgt));     


      // Back
      src.setPosition(200.0, 0.0, 5);
      src.setDirection(1.0, 0.0, 0.0);
      // The points share x and y and the same direction, and differ only by 5 in z; this is
      // expected to give Back.
      tgt.setPosition(200.0, 0.0, 0.0);
      tgt.setDirection(1.0, 0.0, 0.0);
      
      Assert.AreEqual(ConnectionPortOrientation.Back, CommonUtils.GetPortOrientation(src, tgt));


      // Bottom
      src.setPosition(200.0, 0.0, 0.0);
      src.setDirection(1.0, 0.0, 0.0);
      // Differs from the Rear case only by y = 1 on the target, which changes the result to
      // Bottom.
      tgt.setPosition(-200.0, 1.0, 0.0);
      tgt.setDirection(-1.0, 0.0, 0.0);

      Assert.AreEqual(ConnectionPortOrientation.Bottom, CommonUtils.GetPortOrientation(src, tgt));


      // vertical flow
      src.setPosition(200.0, 0.0, 0.0);
      src.setDirection(1.0, 0.0, 0.0);
      tgt.setPosition(-150.0, 0.0, 0.0);
      tgt.setDirection(-1.0, 0.0, 0.0);

      Assert.AreEqual(ConnectionPortOrientation.Rear, CommonUtils.GetPortOrientation(src, tgt));

      src.setPosition(200.0, 0.0, 0.0);
      src.setDirection(1.0, 0.0, 0.0);
      // Moving the target 1 in z, with the same -x direction, turns the previous Rear result into
      // Bottom.
      tgt.setPosition(-150.0, 0.0, 1);
      tgt.setDirection(-1.0, 0.0, 0.0);

      Assert.AreEqual(ConnectionPortOrientation.Bottom, CommonUtils.GetPortOrientation(src, tgt));

      src.setPosition(200.0, 0.0, 0.0);
      src.setDirection(1.0, 0.0, 0.0);
      tgt.setPosition(-150.0, 0.0, 1);
      // Aiming the target along +y instead of -x, at the same position, gives Top.
      tgt.setDirection(0.0, 1.0, 0.0);

      Assert.AreEqual(ConnectionPortOrientation.Top, CommonUtils.GetPortOrientation(src, tgt));

      src.setPosition(200.0, 0.0, 0.0);
      src.setDirection(1.0, 0.0, 0.0);
      tgt.setPosition(-150.0, 0.0, 1);
      tgt.setDirection(0.0, 1.0, 0.0);

      Assert.AreEqual(ConnectionPortOrientation.Top, CommonUtils.GetPortOrientation(src, tgt));

    }


  }
}
