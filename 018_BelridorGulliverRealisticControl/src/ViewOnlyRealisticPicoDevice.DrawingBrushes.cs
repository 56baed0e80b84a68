/*
 * Chooses the artwork for the three button layers of a view-only remote drawing. A switch on the
 * instance's PicoType puts model values that share artwork into groups. Each group looks up
 * DrawingBrush resources by string key and assigns them as the Fill of the Pico_Buttons,
 * Pico_Buttons_For_Light_Colors and Pico_Buttons_For_Dark_Colors elements. The lookup goes through
 * the control's own FindResource, so every key must be reachable from the control's resource scope
 * when the method runs. Nothing is reset first: any layer a branch does not write, and every layer
 * for a value with no case, keeps whatever Fill it had before.
 */
using Belridor.Gulliver.InfoObjects;
using System.Windows.Media;
using System.Windows.Shapes;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class ViewOnlyRealisticPicoDevice : RealisticControlBase
    {
        /// <summary>
        /// Works only through the csd argument and keeps no state, so csd must be non-null because
        /// the switch dereferences it at once. Each assignment casts the named element to Shape,
        /// which throws InvalidCastException if the element is not a Shape. It then uses "as
        /// DrawingBrush", which yields null, leaving that shape unpainted, when a key resolves to
        /// something that is not a DrawingBrush. FindResource itself throws when a key is not found
        /// at all, so a misspelt key fails at run time, not at compile time.
        /// </summary>
        private static void SetupDrawingBrushes(ViewOnlyRealisticPicoDevice csd)
        {
            // There is no default branch, so a PicoType value missing from every case list changes
            // nothing. C# rejects a value listed in two cases, so each model value belongs to
            // exactly one group. Giving a model other artwork means moving its case label, not
            // adding a second one.
            switch (csd.PicoType)
            {
                // Nine values share one trio: the hyphenated 3BRL brush on the light layer, and
                // the generic PicoWhiteGray and PicoDarkColor brushes on the standard and dark
                // layers. The same trio is repeated for MRFPico3B2RL, the MrfPicRemote3B2RL group
                // and PicoRemote3W, so editing the keys here does not change those cases.
                case ModelInfo.ModelAppearanceType.PicoKits.Pico2BL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico2WH:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3W:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3BRL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3B:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3BOL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico2WHN:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3BRLN:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3WN:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("MRF2-3BRL-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("PicoWhiteGrayDrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("PicoDarkColorDrawingBrush") as DrawingBrush;
                    break;

                // Underscore keys such as MRF2_2BL_DrawingBrush are different resource keys from
                // the hyphenated MRF2-2BL-DrawingBrush used further down, because FindResource
                // matches keys exactly; each spelling must exist on its own. PicoRemote3WN is
                // drawn here with the two-button underscore trio, while Pico3WN and PicoRemote3W
                // get the first group's trio. The dark layer is written before the standard one
                // here, which changes nothing because each line writes a different element.
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote2BRL:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote2B:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico2B:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote2BOL:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote3WN:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("MRF2_2BL_DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("MRF2_2B_Darkbrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("MRF2_2B_WGbrush") as DrawingBrush;
                    break;

                // These five values get the underscore 2BRL trio, with a separate brush for each
                // layer and no brush shared between layers.
                case ModelInfo.ModelAppearanceType.PicoKits.Pico2BRLN:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico2BRL:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote2BRLN:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote2BR:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico2BR:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("MRF2_2BRL_DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("MRF2_2BRL_Darkbrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("MRF2_2BRL_WGbrush") as DrawingBrush;
                    break;

                // All four 3B2 values, with or without the trailing L, resolve to the same
                // underscore 3B trio, so that suffix makes no difference to the artwork in this
                // group.
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3B2L:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3B2:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote3B2L:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote3B2:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("MRF2_3B_DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("MRF2_3B_Darkbrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("MRF2_3B_WGbrush") as DrawingBrush;
                    break;

                // Only the light and dark layers use the underscore 3BRL brushes. The standard
                // layer reuses PicoWhiteGrayDrawingBrush, which the first group also uses, so
                // editing that one resource changes the drawing for both groups.
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3B2RL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3B2R:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote3B2RL:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote3B2R:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("MRF2_3BRL_DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("MRF2_3BRL_Darkbrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("PicoWhiteGrayDrawingBrush") as DrawingBrush;
                    break;

                //MRF Pico Remote 2
                case ModelInfo.ModelAppearanceType.PicoKits.MRFPico2B:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("MRF2-2BL-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("MRF2-2B-GrayWhiteBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("MRF2-2B-DarkColorDrawingBrush") as DrawingBrush;
                    break;

                // Uses hyphenated 2BRL artwork on all three layers. PicoRemote2B2L below reuses
                // this case's standard and dark brushes but pairs them with the 2BL light brush,
                // so the two differ only on the light layer.
                case ModelInfo.ModelAppearanceType.PicoKits.MRFPico2BR:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("MRF2-2BRL-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("MRF2-2BRL-GrayWhiteBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("MRF2-2BRL-DarkColorDrawingBrush") as DrawingBrush;
                    break;

                // Shares its hyphenated 3B trio with MRF2B2L and MRF3B further down. Those values
                // sit in a separate case with identical assignments, so a change made to one case
                // does not reach the other.
                case ModelInfo.ModelAppearanceType.PicoKits.MRFPico3B2L:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFPico3B2:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("MRF2-3B-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("MRF2-3B-GrayWhiteBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("MRF2-3B-DarkColorDrawingBrush") as DrawingBrush;
                    break;

                // Assigns the same three brushes as the first group but is kept as its own case.
                case ModelInfo.ModelAppearanceType.PicoKits.MRFPico3B2RL:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("MRF2-3BRL-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("PicoWhiteGrayDrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("PicoDarkColorDrawingBrush") as DrawingBrush;
                    break;

                // PicoRemote3B2LN is listed here, while PicoRemote3B2L is in the underscore 3B
                // group above. The N value and the plain value therefore draw different artwork:
                // 3BRL light with generic standard and dark here, the 3B trio there.
                case ModelInfo.ModelAppearanceType.PicoKits.MrfPicRemote3B2RL:
                case ModelInfo.ModelAppearanceType.PicoKits.MrfPicoRemote3B2RLN:
                case ModelInfo.ModelAppearanceType.PicoKits.MrfPicoRemote3B2R:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote3B2LN:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("MRF2-3BRL-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("PicoWhiteGrayDrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("PicoDarkColorDrawingBrush") as DrawingBrush;
                    break;

                // MRF2B2L is drawn with the hyphenated 3B trio, the same one MRFPico3B2L and
                // MRFPico3B2 get; its artwork follows only from where its case label sits.
                case ModelInfo.ModelAppearanceType.PicoKits.MRF2B2L:
                case ModelInfo.ModelAppearanceType.PicoKits.MRF3B:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("MRF2-3B-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("MRF2-3B-GrayWhiteBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("MRF2-3B-DarkColorDrawingBrush") as DrawingBrush;
                    break;

                // Gets the first group's trio; PicoRemote3B, by contrast, is listed in the VA-3BRL
                // group near the end.
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote3W:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("MRF2-3BRL-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("PicoWhiteGrayDrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("PicoDarkColorDrawingBrush") as DrawingBrush;
                    break;

                // Takes the 2BL brush for the light layer but the 2BRL brushes for the standard
                // and dark layers. It therefore matches MRFPico2BR on two layers and differs from
                // it on the light one.
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote2B2L:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("MRF2-2BL-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("MRF2-2BRL-GrayWhiteBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("MRF2-2BRL-DarkColorDrawingBrush") as DrawingBrush;
                    break;

                // Assigns exactly what MRFPico2BR assigns, key for key.
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote2BR2L:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("MRF2-2BRL-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("MRF2-2BRL-GrayWhiteBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("MRF2-2BRL-DarkColorDrawingBrush") as DrawingBrush;
                    break;

                // The largest two-button group. Every value listed, including Pico3BR, which lacks
                // the VA prefix, draws the VA-2B trio, one separate brush per layer.
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3BR:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA2B:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA2BL:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA2BN:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA2BLN:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA2BOL:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA2BU:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA2BUL:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA2BO:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA2BNO:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA2BLO:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA2BW:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA2BWN:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA2B:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA2BL:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA2BN:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA2BLN:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA2BOL:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA2BU:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA2BO:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA2BNO:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA2B:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA2BL:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA2BN:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA2BLN:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA2BO:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA2BU:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA2BOL:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("VA-2B-Light-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("VA-2B-WhiteGray-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("VA-2B-Dark-DrawingBrush") as DrawingBrush;
                    break;

                // Pico2BBL alone puts PICO_2B_Firecrest on both the standard and light layers,
                // with a separate dark variant. Its neighbours, including Pico2BBLN, get the
                // VA-2BRL trio instead.
                case ModelInfo.ModelAppearanceType.PicoKits.Pico2BBL:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("PICO_2B_Firecrest") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("PICO_2B_Firecrest") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("PICO_2B_Firecrest_Dark") as DrawingBrush;
                    break;

                // Eight 2BB values share the VA-2BRL trio. Its keys differ from the VA-2B trio
                // above only by the RL part, so placing a value in the wrong group still resolves
                // to a real brush and fails only visually.
                case ModelInfo.ModelAppearanceType.PicoKits.Pico2BBLN:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico2BBRLN:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico2BB:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico2BBR:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote2BBR:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote2BB:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico2BBRL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico2BBOL:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("VA-2BRL-Light-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("VA-2BRL-WhiteGray-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("VA-2BRL-Dark-DrawingBrush") as DrawingBrush;
                    break;

                // These four three-button BB values draw the VA-3B trio. Pico3BBLN, Pico3BBRL,
                // Pico3BBN and Pico3BBOL are in the next group and draw VA-3BRL artwork, so suffix
                // variants of the same base are split between two sets.
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3BBL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3BBRLN:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3BB:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3BBR:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote3BB:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote3BBR:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote3BBL:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("VA-3B-Light-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("VA-3B-WhiteGray-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("VA-3B-Dark-DrawingBrush") as DrawingBrush;
                    break;

                // Widest VA-3BRL group: besides the VA3BR families it also takes MRF4B2BRL,
                // PicoRemote2BBRLN and PicoRemote3B. Its light brush is the key the Pico4B2BRLN
                // group puts on two layers.
                case ModelInfo.ModelAppearanceType.PicoKits.MRF4B2BRL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3BBLN:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3BBOL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3BBRL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico3BBN:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote2BBRLN:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemote3B:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA3BRL:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA3BRLN:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA3BROL:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA3BRU:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA3BRUL:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA3BRO:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA3BRNO:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA3BRW:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA3BRWN:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoVA3BRLO:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA3BRL:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA3BRLN:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA3BROL:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA3BRU:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA3BRO:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA3BRNO:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA3BRW:
                case ModelInfo.ModelAppearanceType.PicoKits.PicoRemoteVA3BRWN:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA3BRL:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA3BRLN:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA3BROL:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA3BRU:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA3BRO:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA3BRNO:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA3BRW:
                case ModelInfo.ModelAppearanceType.PicoKits.MRFVA3BRWN:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("VA-3BRL-Light-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("VA-3BRL-WhiteGray-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("VA-3BRL-Dark-DrawingBrush") as DrawingBrush;
                    break;

                // Writes only the light and dark layers, both with the same one-button brush.
                // Pico_Buttons is not touched, so it keeps whatever Fill it already had, including
                // one left by an earlier call made for another model.
                case ModelInfo.ModelAppearanceType.PicoKits.VingCardPico:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("VingCardPico-1B-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("VingCardPico-1B-DrawingBrush") as DrawingBrush;
                    break;

                // Same as VingCardPico but with the DrawingBrush2 key, and Pico_Buttons is again
                // left as it was.
                case ModelInfo.ModelAppearanceType.PicoKits.HotelKeyPico:
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("VingCardPico-1B-DrawingBrush2") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("VingCardPico-1B-DrawingBrush2") as DrawingBrush;
                    break;

                // Four-button values share one brush on the standard and light layers and a -Dark
                // variant on the dark layer. The standard layer is written first here, unlike most
                // groups, which makes no difference because each element is written once.
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4B2BU:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4B2BR_Row_L_Row:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4B2BR_Row_R_Row:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BR_Row_L:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BR_Row_R:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BU:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BRLNO:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BBLNO:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BRLU:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BRLOL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4B2BO:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4B2BRO:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4B2BNO:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4B2BRUL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BRUL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4B2BRL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BBLU:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BRL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BB:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BBR:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BBRN:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BBL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BBU:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BBOL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BB2BL:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4BB2B:
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("Pico4Button-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("Pico4Button-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("Pico4Button-DrawingBrush-Dark") as DrawingBrush;
                    break;

                // These two Pico4B2BRL variants do not get the Pico4Button artwork. They reuse the
                // VA-3BRL light brush on both the standard and light layers, with the VA-3BRL dark
                // brush on the dark layer. Pico4B2BRL itself stays in the group above.
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4B2BRLN:
                case ModelInfo.ModelAppearanceType.PicoKits.Pico4B2BRLO:
                    ((Shape)csd.Pico_Buttons).Fill = csd.FindResource("VA-3BRL-Light-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Light_Colors).Fill = csd.FindResource("VA-3BRL-Light-DrawingBrush") as DrawingBrush;
                    ((Shape)csd.Pico_Buttons_For_Dark_Colors).Fill = csd.FindResource("VA-3BRL-Dark-DrawingBrush") as DrawingBrush;
                    // After any branch, control leaves the method with no further step that
                    // repaints or checks the fills, so the drawing shows exactly what the chosen
                    // branch assigned.
                    break;
            }
        }
    }
}
