/*
 * Holds the fonts, pens, brushes, colors and sizes used for drawing in public fields, so drawing
 * code can read one shared set. The class creates none of these objects itself: other code assigns
 * them, and after that the cache releases the disposable ones it checks. Dispose goes through the
 * fonts, then the pens, then the brushes, then the LDE_ group, releasing each checked field that
 * is not null. The Color, SizeF and int fields are plain values that need no release, so Dispose
 * skips them. Drawing code should stop using these objects once Dispose has run.
 */
using System.Drawing;
using System.Resources;


namespace TELRITRO.Brarara
{
   // We dispose of these things when we close.
   sealed class DrawingCache : System.IDisposable
   {
      /// <summary>
      /// Font wraps a GDI+ handle, so any font assigned here must stay alive until Dispose and must
      /// not be used after it.
      /// </summary>
      public Font      BlockTitleDescFont;
      public Font      BlockDescItalicFont;
      public Font      BlockInsideTextFont;
      public Font      BlockMessageTextFont;
      public Font      BlockOutsideTextFont;
      public Font      BlockNumberFont;
      public Font      RulerFont;

      /// <summary>
      /// SizeF is a value type, so this field is copied on read and holds no handle that Dispose
      /// would need to free.
      /// </summary>
      public SizeF     MessageThumbnailCharSize;

      /// <summary>
      /// Color is a value type, so none of these color fields take part in Dispose.
      /// </summary>
      public Color     BlockText;
      public Color     BlockSelectedText;
      /// <summary>
      /// Color.Empty equals the default value of a Color field, so the fields set to it start the
      /// same as the color fields left without an initializer. Code that reads them can test
      /// IsEmpty to see whether a color was ever assigned.
      /// </summary>
      public Color     CalculateBlockFill = Color.Empty;
      public Color     CallBlockFill      = Color.Empty;
      public Color     CommBlockFill      = Color.Empty;
      public Color     ControlBlockFill;
      public Color     CompareBlockFill;
      public Color     DecisionBlockFill;
      public Color     DoLoopBlockFill = Color.Empty;
      public Color     EnableBlockFill;
      public Color     FreezeBlockFill = Color.Empty;
      public Color     MessageBlockFill = Color.Empty;
      public Color     MoveBlockFill;
      public Color     MotionBlockFill = Color.Empty;
      public Color     PIDBlockFill    = Color.Empty;
      public Color     ReturnBlockFill = Color.Empty;
      public Color     RunPgmBlockFill = Color.Empty;
      public Color     SQLBlockFill = Color.Empty;
      public Color     SelectedBlockFill;
      public Color     WaitBlockFill;
      public Color     EasyTracAlwaysBlockFill;
      public Color     EasyTracSometimesBlockFill;
      public Color     EasyTracNeverBlockFill;

      /// <summary>
      /// Each Pen holds a GDI+ object, so a pen given to this cache belongs to it and is released
      /// by Dispose.
      /// </summary>
      public Pen       BlockEdgePen;
      public Pen       HotSpotInPen;
      public Pen       HotSpotOutPen;
      public Pen       RulerEdgePen;
      public Pen       GridPen;
      public Pen       LinePen;
      public Pen       ArrowPen;
      public Pen       InProcessLinePen;
      public Pen       InProcessMouseLinePen;
      public Pen       DoLoopLinePen;
      public Pen       SegmentAnchorPen;
      public Pen       LinePenSelected;
      public Pen       EasyTracAlwaysPen;
      public Pen       EasyTracSometimesPen;
      public Pen       EasyTracNeverPen;

      /// <summary>
      /// SolidBrush is disposable like Pen, so these brushes also hold GDI+ objects and follow the
      /// same rule of staying alive until Dispose.
      /// </summary>
      public SolidBrush DesignerBrush;
      public SolidBrush DesignerSelectedBrush;
      public SolidBrush DesignerEzTracBrush;
      public SolidBrush DesignerDebugBreakpointBrush;
      public SolidBrush DesignerDebugStoppedBrush;
      public SolidBrush HotSpotInBrush;
      public SolidBrush HotSpotOutBrush;
      public SolidBrush BlockHandlesBrush;
      public SolidBrush BlockFillBrush;
      public SolidBrush BlockTextBrush;
      public SolidBrush LineBrush;
      public SolidBrush DoLoopLineBrush;
      public SolidBrush RulerFillBrush;
      public SolidBrush RulerTextBrush;

      /// <summary>
      /// LDE_ fields form a second set of fonts, pens, widths and colors, and Dispose handles them
      /// in the last group.
      /// </summary>
      public Font       LDE_DataItemFont;
      public Font       LDE_TagNameFont;
      public Pen        LDE_LinePen;
      public Pen        LDE_ElementPen;
      public Pen        LDE_PenNormal;
      public Pen        LDE_PenSelected;
      public Pen        LDE_PenEasyTracOn;
      public Pen        LDE_PenEasyTracOff;
      public Pen        LDE_PenElementOn;
      public Pen        LDE_PenElementOff;
      public Pen        LDE_PenElementUnknown;
      /// <summary>
      /// These two widths are ints, so they are plain values and nothing needs to be released for
      /// them.
      /// </summary>
      public int        LDE_PenWidthNormal;
      public int        LDE_PenWidthEmphasis;
      public Color      LDE_ColorNormal;
      public Color      LDE_ColorSelected;
      public Color      LDE_ColorElementOn;
      public Color      LDE_ColorElementOff;
      public Color      LDE_ColorElementUnknown;
      public Color      LDE_ColorEasyTracOn;
      public Color      LDE_ColorEasyTracOff;
   
      /// <summary>
      /// Explicit interface implementation, so this method is reachable only through an IDisposable
      /// reference, for example a using statement or a cast. The sealed class has no subclasses, so
      /// no protected Dispose(bool) overload is needed.
      /// </summary>
      void System.IDisposable.Dispose()
      {
         // Each field is checked for null first, because nothing here guarantees that every field
         // was assigned, and calling Dispose on a null field would throw NullReferenceException.
         if( BlockTitleDescFont != null ) BlockTitleDescFont.Dispose();
         if( BlockDescItalicFont != null ) BlockDescItalicFont.Dispose();
         if( BlockInsideTextFont != null ) BlockInsideTextFont.Dispose();
         if( BlockOutsideTextFont != null ) BlockOutsideTextFont.Dispose();
         if( BlockNumberFont != null ) BlockNumberFont.Dispose();
         if( RulerFont != null ) RulerFont.Dispose();
            
         // Pens are released after the fonts. Each call frees a separate object, so the order
         // between groups does not matter.
         if( BlockEdgePen != null ) BlockEdgePen.Dispose();
         if( RulerEdgePen != null ) RulerEdgePen.Dispose();
         if( GridPen != null ) GridPen.Dispose();
         if( HotSpotInPen != null ) HotSpotInPen.Dispose();
         if( HotSpotOutPen != null ) HotSpotOutPen.Dispose();
         if( SegmentAnchorPen != null ) SegmentAnchorPen.Dispose();
         if( LinePen != null ) LinePen.Dispose();
         if( ArrowPen != null ) ArrowPen.Dispose();
         if( LinePenSelected != null ) LinePenSelected.Dispose();
         if( InProcessLinePen != null ) InProcessLinePen.Dispose();
         if( InProcessMouseLinePen != null ) InProcessMouseLinePen.Dispose();
         if( DoLoopLinePen != null ) DoLoopLinePen.Dispose();
         if( EasyTracAlwaysPen != null ) EasyTracAlwaysPen.Dispose();
         if( EasyTracSometimesPen != null ) EasyTracSometimesPen.Dispose();
         if( EasyTracNeverPen != null ) EasyTracNeverPen.Dispose();

         // Brushes are checked and released in the same null-guarded way as the fonts and pens.
         if( DesignerBrush != null ) DesignerBrush.Dispose();
         if( DesignerSelectedBrush != null ) DesignerSelectedBrush.Dispose();
         if( DesignerDebugBreakpointBrush != null ) DesignerDebugBreakpointBrush.Dispose();
         if( DesignerDebugStoppedBrush != null ) DesignerDebugStoppedBrush.Dispose();
         if( HotSpotInBrush != null ) HotSpotInBrush.Dispose();
         if( HotSpotOutBrush != null ) HotSpotOutBrush.Dispose();
         if( LineBrush != null ) LineBrush.Dispose();
         if( BlockTextBrush != null ) BlockTextBrush.Dispose();
         if( BlockHandlesBrush != null ) BlockHandlesBrush.Dispose();
         if( BlockFillBrush != null ) BlockFillBrush.Dispose();
         if( RulerFillBrush != null ) RulerFillBrush.Dispose();
         if( RulerTextBrush != null ) RulerTextBrush.Dispose();
         
         // The LDE_ fonts and pens are released last. None of the LDE_ fields is set back to null,
         // so a second Dispose would call Dispose on the same objects again.
         if( LDE_DataItemFont != null) LDE_DataItemFont.Dispose();
         if( LDE_TagNameFont != null) LDE_TagNameFont.Dispose();
         if( LDE_LinePen != null ) LDE_LinePen.Dispose();
         if( LDE_PenSelected != null ) LDE_PenSelected.Dispose();
         if( LDE_PenEasyTracOn != null ) LDE_PenEasyTracOn.Dispose();
         if( LDE_PenEasyTracOff != null ) LDE_PenEasyTracOff.Dispose();
         if( LDE_PenElementOn != null ) LDE_PenElementOn.Dispose();
         if( LDE_PenElementOff != null ) LDE_PenElementOff.Dispose();
         if( LDE_PenElementUnknown != null ) LDE_PenElementUnknown.Dispose();
      }
   }
}
