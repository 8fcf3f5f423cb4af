/*
 * Declares one Visit overload per message kind, so a single implementing class supplies handling
 * for resource removal, window settings, shapes, text, bitmaps, brushes, gradient stops and
 * termination, with the overload chosen by the argument's compile-time type.
 */
namespace SBFastGraphics.Internal.Interfaces
{
   /// <summary>
   /// Adding a member here forces every implementing class to add a matching overload before it
   /// compiles.
   /// </summary>
   internal interface IMessageVisitor
   {
      void Visit (RemoveResource message);
      void Visit (RemoveAllResources message);
      void Visit (Remove message);
      void Visit (RemoveAll message);
      void Visit (WindowSize message);
      void Visit (WindowBackground message);
      void Visit (Line message);
      void Visit (Rectangle message);
      void Visit (RoundedRectangle message);
      void Visit (FilledRoundedRectangle message);
      void Visit (FilledRectangle message);
      void Visit (Ellipse message);
      void Visit (FilledEllipse message);
      void Visit (Bitmap message);
      void Visit (TextBlock message);
      void Visit (MoveTextBlock message);
      void Visit (LoadBitmapFromFile message);
      void Visit (LoadBitmapFromUrl message);
      void Visit (SolidBrush message);
      void Visit (GradientBrush message);
      void Visit (CircularGradientBrush message);
      void Visit (GradientStop message);
      void Visit (Terminate message);
   }
}
