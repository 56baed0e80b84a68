#pragma warning disable 1591

namespace Belridor.Gulliver.RealisticControls {
    
    
    /// <summary>
    /// RealisticTabletopKeypad
    /// </summary>
    [global::System.Windows.TemplateVisualStateAttribute(Name = "T15R", GroupName = "Kits")]
    [global::System.Windows.TemplateVisualStateAttribute(Name = "T15", GroupName = "Kits")]
    [global::System.Windows.TemplateVisualStateAttribute(Name = "T10R", GroupName = "Kits")]
    [global::System.Windows.TemplateVisualStateAttribute(Name = "T10", GroupName = "Kits")]
    [global::System.Windows.TemplateVisualStateAttribute(Name = "T5R", GroupName = "Kits")]
    [global::System.Windows.TemplateVisualStateAttribute(Name = "T5", GroupName = "Kits")]
    [global::System.Windows.TemplateVisualStateAttribute(Name = "Empty", GroupName = "Kits")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.7.0")]
    public class RealisticTabletopKeypad : RealisticControlBase, global::System.Windows.Markup.IComponentConnector {
        
        private const string ResourceDictionaryName = "TabletopKeypad/TabletopKeypadResources.xaml";
        
        #line 626 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::Belridor.Gulliver.RealisticControls.RealisticTabletopKeypad UserControl;
        
        #line default
        #line hidden
        
        
        #line 627 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Grid LayoutRoot;
        
        #line default
        #line hidden
        
        
        #line 628 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualStateGroup Finishes;
        
        #line default
        #line hidden
        
        
        #line 630 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState Gloss;
        
        #line default
        #line hidden
        
        
        #line 631 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState Matte;
        
        #line default
        #line hidden
        
        
        #line 633 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState Stone;
        
        #line default
        #line hidden
        
        
        #line 634 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState BrightMetal;
        
        #line default
        #line hidden
        
        
        #line 635 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState SatinMetal;
        
        #line default
        #line hidden
        
        
        #line 636 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState AntiqueMetal;
        
        #line default
        #line hidden
        
        
        #line 637 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState Anodized;
        
        #line default
        #line hidden
        
        
        #line 638 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualStateGroup Kits;
        
        #line default
        #line hidden
        
        
        #line 640 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState T15R;
        
        #line default
        #line hidden
        
        
        #line 641 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState T15;
        
        #line default
        #line hidden
        
        
        #line 642 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState T10R;
        
        #line default
        #line hidden
        
        
        #line 643 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState T10;
        
        #line default
        #line hidden
        
        
        #line 644 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState T5R;
        
        #line default
        #line hidden
        
        
        #line 645 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState T5;
        
        #line default
        #line hidden
        
        
        #line 646 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState Empty;
        
        #line default
        #line hidden
        
        
        #line 649 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualStateGroup SelectionStates;
        
        #line default
        #line hidden
        
        
        #line 651 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState Selected;
        
        #line default
        #line hidden
        
        
        #line 652 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState NotSelected;
        
        #line default
        #line hidden
        
        
        #line 655 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualStateGroup ActivationStates;
        
        #line default
        #line hidden
        
        
        #line 656 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState NoActivationHintsState;
        
        #line default
        #line hidden
        
        
        #line 657 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.VisualState ShowActivationHintsState;
        
        #line default
        #line hidden
        
        
        #line 663 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas COLOR;
        
        #line default
        #line hidden
        
        
        #line 764 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas Base_Shading;
        
        #line default
        #line hidden
        
        
        #line 771 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas Finish_Gloss;
        
        #line default
        #line hidden
        
        
        #line 862 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Image Finish_Matte;
        
        #line default
        #line hidden
        
        
        #line 1011 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Image Finish_Stone;
        
        #line default
        #line hidden
        
        
        #line 1230 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas Finish_BrightMetal;
        
        #line default
        #line hidden
        
        
        #line 1364 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas Finish_SatinMetal;
        
        #line default
        #line hidden
        
        
        #line 1485 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Image Finish_AntiqueMetal;
        
        #line default
        #line hidden
        
        
        #line 1712 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Image Finish_Anodized;
        
        #line default
        #line hidden
        
        
        #line 1937 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas Metal_Bezel;
        
        #line default
        #line hidden
        
        
        #line 2060 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas T15_COLOR;
        
        #line default
        #line hidden
        
        
        #line 2169 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas T15_Details;
        
        #line default
        #line hidden
        
        
        #line 2201 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas FirstButtonColumnCanvas;
        
        #line default
        #line hidden
        
        
        #line 2214 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas FirstColumnButton1Canvas;
        
        #line default
        #line hidden
        
        
        #line 2228 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas FirstColumnButton2Canvas;
        
        #line default
        #line hidden
        
        
        #line 2243 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas FirstColumnButton3Canvas;
        
        #line default
        #line hidden
        
        
        #line 2258 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas FirstColumnButton4Canvas;
        
        #line default
        #line hidden
        
        
        #line 2273 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas FirstColumnButton5Canvas;
        
        #line default
        #line hidden
        
        
        #line 2288 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas FirstColumnRaiseLowerCanvas;
        
        #line default
        #line hidden
        
        
        #line 2324 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas SecondButtonColumnCanvas;
        
        #line default
        #line hidden
        
        
        #line 2338 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas SecondColumnButton1Canvas;
        
        #line default
        #line hidden
        
        
        #line 2351 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas SecondColumnButton2Canvas;
        
        #line default
        #line hidden
        
        
        #line 2365 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas SecondColumnButton3Canvas;
        
        #line default
        #line hidden
        
        
        #line 2380 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas SecondColumnButton4Canvas;
        
        #line default
        #line hidden
        
        
        #line 2395 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas SecondColumnButton5Canvas;
        
        #line default
        #line hidden
        
        
        #line 2410 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas SecondColumnRaiseLowerCanvas;
        
        #line default
        #line hidden
        
        
        #line 2445 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas ThirdButtonColumnCanvas;
        
        #line default
        #line hidden
        
        
        #line 2459 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas ThirdColumnButton1Canvas;
        
        #line default
        #line hidden
        
        
        #line 2472 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas ThirdColumnButton2Canvas;
        
        #line default
        #line hidden
        
        
        #line 2486 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas ThirdColumnButton3Canvas;
        
        #line default
        #line hidden
        
        
        #line 2501 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas ThirdColumnButton4Canvas;
        
        #line default
        #line hidden
        
        
        #line 2516 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas ThirdColumnButton5Canvas;
        
        #line default
        #line hidden
        
        
        #line 2531 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas ThirdColumnRaiseLowerCanvas;
        
        #line default
        #line hidden
        
        
        #line 2566 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas AllOnButtonCanvas;
        
        #line default
        #line hidden
        
        
        #line 2596 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas AllOffButtonCanvas;
        
        #line default
        #line hidden
        
        
        #line 2646 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Shapes.Path SelectionHighlight;
        
        #line default
        #line hidden
        
        
        #line 2651 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Shapes.Path path;
        
        #line default
        #line hidden
        
        
        #line 2671 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Used by the generated Xaml")]
        internal global::System.Windows.Controls.Canvas Hand;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        public static readonly System.Windows.DependencyProperty ButtonKitProperty = System.Windows.DependencyProperty.Register("ButtonKit", typeof(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.seeTouchTabletopKeypadKits), typeof(RealisticTabletopKeypad), new System.Windows.UIPropertyMetadata(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.seeTouchTabletopKeypadKits.Empty, ButtonKitChanged));
        
        public Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.seeTouchTabletopKeypadKits ButtonKit
        {
            get
            {
                return (Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.seeTouchTabletopKeypadKits)this.GetValue(ButtonKitProperty);
            }
            set
            {
                this.SetValue(ButtonKitProperty, value);
            }
        }


        /// <summary>
        /// Called when [Button Kit changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The instance containing the event data.</param>
        private static void ButtonKitChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            RealisticTabletopKeypad realisticTabletopKeypad = (RealisticTabletopKeypad)d;
            switch ((Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.seeTouchTabletopKeypadKits)e.NewValue)
            {
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.seeTouchTabletopKeypadKits.Empty:
                    realisticTabletopKeypad.T15_Details.Visibility = System.Windows.Visibility.Hidden;
                    realisticTabletopKeypad.GoToState("Empty");

                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.seeTouchTabletopKeypadKits.T15R:
                    {
                        realisticTabletopKeypad.FirstButtonColumnCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.FirstColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.SecondButtonColumnCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.SecondColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.ThirdButtonColumnCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.ThirdColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.AllOnButtonCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.AllOffButtonCanvas.Visibility = System.Windows.Visibility.Hidden;

                        realisticTabletopKeypad.GoToState("T15R");

                        break;
                    }
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.seeTouchTabletopKeypadKits.T15:
                    {
                        realisticTabletopKeypad.FirstButtonColumnCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.FirstColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.SecondButtonColumnCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.SecondColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.ThirdButtonColumnCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.ThirdColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.AllOnButtonCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.AllOffButtonCanvas.Visibility = System.Windows.Visibility.Visible;

                        realisticTabletopKeypad.GoToState("T15");

                        break;
                    }
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.seeTouchTabletopKeypadKits.T10R:
                    {
                        realisticTabletopKeypad.FirstButtonColumnCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.FirstColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.SecondButtonColumnCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.SecondColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.ThirdButtonColumnCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.ThirdColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.AllOnButtonCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.AllOffButtonCanvas.Visibility = System.Windows.Visibility.Hidden;

                        realisticTabletopKeypad.GoToState("T10R");

                        break;
                    }
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.seeTouchTabletopKeypadKits.T10:
                    {
                        realisticTabletopKeypad.FirstButtonColumnCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.FirstColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.SecondButtonColumnCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.SecondColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.ThirdButtonColumnCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.ThirdColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.AllOnButtonCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.AllOffButtonCanvas.Visibility = System.Windows.Visibility.Visible;

                        realisticTabletopKeypad.GoToState("T10");

                        break;
                    }
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.seeTouchTabletopKeypadKits.T5R:
                    {
                        realisticTabletopKeypad.FirstButtonColumnCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.FirstColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.SecondButtonColumnCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.SecondColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.ThirdButtonColumnCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.ThirdColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.AllOnButtonCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.AllOffButtonCanvas.Visibility = System.Windows.Visibility.Hidden;

                        realisticTabletopKeypad.GoToState("T5R");

                        break;
                    }
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.seeTouchTabletopKeypadKits.T5:
                    {
                        realisticTabletopKeypad.FirstButtonColumnCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.FirstColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.SecondButtonColumnCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.SecondColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.ThirdButtonColumnCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.ThirdColumnRaiseLowerCanvas.Visibility = System.Windows.Visibility.Hidden;
                        realisticTabletopKeypad.AllOnButtonCanvas.Visibility = System.Windows.Visibility.Visible;
                        realisticTabletopKeypad.AllOffButtonCanvas.Visibility = System.Windows.Visibility.Visible;

                        realisticTabletopKeypad.GoToState("T5");

                        break;
                    }
            }
        }

        public static readonly System.Windows.DependencyProperty ButtonKitColorProperty = System.Windows.DependencyProperty.Register("ButtonKitColor", typeof(System.Windows.Media.Brush), typeof(RealisticTabletopKeypad), new System.Windows.UIPropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White)));
        
        public System.Windows.Media.Brush ButtonKitColor
        {
            get
            {
                return (System.Windows.Media.Brush)this.GetValue(ButtonKitColorProperty);
            }
            set
            {
                this.SetValue(ButtonKitColorProperty, value);
            }
        }


        public static readonly System.Windows.DependencyProperty KeypadButtonEngravingsProperty = System.Windows.DependencyProperty.Register("KeypadButtonEngravings", typeof(System.Collections.Generic.Dictionary<int, string>), typeof(RealisticTabletopKeypad), new System.Windows.UIPropertyMetadata(null));
        
        public System.Collections.Generic.Dictionary<int, string> KeypadButtonEngravings
        {
            get
            {
                return (System.Collections.Generic.Dictionary<int, string>)this.GetValue(KeypadButtonEngravingsProperty);
            }
            set
            {
                this.SetValue(KeypadButtonEngravingsProperty, value);
            }
        }


        public RealisticTabletopKeypad() : 
                base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.7.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Belridor.Gulliver.RealisticControls;component/tabletopkeypad/realistictable" +
                    "topkeypad.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\..\RealisticControls\TabletopKeypad\RealisticTabletopKeypad.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.7.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.UserControl = ((Belridor.Gulliver.RealisticControls.RealisticTabletopKeypad)(target));
            return;
            case 2:
            this.LayoutRoot = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.Finishes = ((System.Windows.VisualStateGroup)(target));
            return;
            case 4:
            this.Gloss = ((System.Windows.VisualState)(target));
            return;
            case 5:
            this.Matte = ((System.Windows.VisualState)(target));
            return;
            case 6:
            this.Stone = ((System.Windows.VisualState)(target));
            return;
            case 7:
            this.BrightMetal = ((System.Windows.VisualState)(target));
            return;
            case 8:
            this.SatinMetal = ((System.Windows.VisualState)(target));
            return;
            case 9:
            this.AntiqueMetal = ((System.Windows.VisualState)(target));
            return;
            case 10:
            this.Anodized = ((System.Windows.VisualState)(target));
            return;
            case 11:
            this.Kits = ((System.Windows.VisualStateGroup)(target));
            return;
            case 12:
            this.T15R = ((System.Windows.VisualState)(target));
            return;
            case 13:
            this.T15 = ((System.Windows.VisualState)(target));
            return;
            case 14:
            this.T10R = ((System.Windows.VisualState)(target));
            return;
            case 15:
            this.T10 = ((System.Windows.VisualState)(target));
            return;
            case 16:
            this.T5R = ((System.Windows.VisualState)(target));
            return;
            case 17:
            this.T5 = ((System.Windows.VisualState)(target));
            return;
            case 18:
            this.Empty = ((System.Windows.VisualState)(target));
            return;
            case 19:
            this.SelectionStates = ((System.Windows.VisualStateGroup)(target));
            return;
            case 20:
            this.Selected = ((System.Windows.VisualState)(target));
            return;
            case 21:
            this.NotSelected = ((System.Windows.VisualState)(target));
            return;
            case 22:
            this.ActivationStates = ((System.Windows.VisualStateGroup)(target));
            return;
            case 23:
            this.NoActivationHintsState = ((System.Windows.VisualState)(target));
            return;
            case 24:
            this.ShowActivationHintsState = ((System.Windows.VisualState)(target));
            return;
            case 25:
            this.COLOR = ((System.Windows.Controls.Canvas)(target));
            return;
            case 26:
            this.Base_Shading = ((System.Windows.Controls.Canvas)(target));
            return;
            case 27:
            this.Finish_Gloss = ((System.Windows.Controls.Canvas)(target));
            return;
            case 28:
            this.Finish_Matte = ((System.Windows.Controls.Image)(target));
            return;
            case 29:
            this.Finish_Stone = ((System.Windows.Controls.Image)(target));
            return;
            case 30:
            this.Finish_BrightMetal = ((System.Windows.Controls.Canvas)(target));
            return;
            case 31:
            this.Finish_SatinMetal = ((System.Windows.Controls.Canvas)(target));
            return;
            case 32:
            this.Finish_AntiqueMetal = ((System.Windows.Controls.Image)(target));
            return;
            case 33:
            this.Finish_Anodized = ((System.Windows.Controls.Image)(target));
            return;
            case 34:
            this.Metal_Bezel = ((System.Windows.Controls.Canvas)(target));
            return;
            case 35:
            this.T15_COLOR = ((System.Windows.Controls.Canvas)(target));
            return;
            case 36:
            this.T15_Details = ((System.Windows.Controls.Canvas)(target));
            return;
            case 37:
            this.FirstButtonColumnCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 38:
            this.FirstColumnButton1Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 39:
            this.FirstColumnButton2Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 40:
            this.FirstColumnButton3Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 41:
            this.FirstColumnButton4Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 42:
            this.FirstColumnButton5Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 43:
            this.FirstColumnRaiseLowerCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 44:
            this.SecondButtonColumnCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 45:
            this.SecondColumnButton1Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 46:
            this.SecondColumnButton2Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 47:
            this.SecondColumnButton3Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 48:
            this.SecondColumnButton4Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 49:
            this.SecondColumnButton5Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 50:
            this.SecondColumnRaiseLowerCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 51:
            this.ThirdButtonColumnCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 52:
            this.ThirdColumnButton1Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 53:
            this.ThirdColumnButton2Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 54:
            this.ThirdColumnButton3Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 55:
            this.ThirdColumnButton4Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 56:
            this.ThirdColumnButton5Canvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 57:
            this.ThirdColumnRaiseLowerCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 58:
            this.AllOnButtonCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 59:
            this.AllOffButtonCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 60:
            this.SelectionHighlight = ((System.Windows.Shapes.Path)(target));
            return;
            case 61:
            this.path = ((System.Windows.Shapes.Path)(target));
            return;
            case 62:
            this.Hand = ((System.Windows.Controls.Canvas)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
