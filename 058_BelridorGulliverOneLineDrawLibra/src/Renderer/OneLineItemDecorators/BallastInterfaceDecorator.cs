/*
 * Positions a ballast interface symbol and fills its label placeholders.
 * FillTextReplacementContext maps the two input voltages, plus model or description text chosen by
 * the interface variant. FillInsertionPointOfOneLineItem moves the cell's bottom-left corner by a
 * page-size- and type-dependent offset, then adds the parent container's height offset if there is
 * one. It stores the result together with the page number.
 */
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators;

internal class BallastInterfaceDecorator : PhysicalPositionAwareDecorator
{
	private const double horizontalOffsetFromInsertionPoint = 0.01;

	private const double BallastInterfaceVerticalInserOffSet = 0.033;

	public override double HorizontalOffsetFromInsertionPoint => horizontalOffsetFromInsertionPoint;

	public BallastInterfaceDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType)
		: base(objToDecorate, pageSizeType)
	{
	}

	public override void FillTextReplacementContext()
	{
		IOneLineBallastInterface objectOfType = ObjToDecorate.GetObjectOfType<IOneLineBallastInterface>();
		AddTextReplacement("{inpv1}", objectOfType.InputVoltageOfFirstInterface);
		AddTextReplacement("{inpv2}", objectOfType.InputVoltageofSecondInterface);
		List<OneLineItemDescriptionParameter> list = new List<OneLineItemDescriptionParameter>();
		if (objectOfType.IsBMJWBXORTVI)
		{
			// Split() with no arguments splits on whitespace, so the model number needs at least
			// three parts. For "A B C", {BMJ} becomes A and {Model Number} becomes C.
			string[] source = ObjToDecorate.ModelNumber.Split();
			string value = source[0];
			string value2 = source[2];
			list.Add(new OneLineItemDescriptionParameter(value2));
			AddTextReplacement("{Model Number}", GenerateOneLineDescription(list));
			list.Clear();
			list.Add(new OneLineItemDescriptionParameter(value));
			AddTextReplacement("{BMJ}", GenerateOneLineDescription(list));
		}
		else if (objectOfType.IsLMF)
		{
			// LMF interfaces show the full model number under {LMF} and a fixed localized
			// description under {Text}.
			list.Add(new OneLineItemDescriptionParameter(ObjToDecorate.ModelNumber));
			AddTextReplacement("{LMF}", GenerateOneLineDescription(list));
			list.Clear();
			list.Add(new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(VisualIdRes.LMF_Description_Text, ReportUtilities.ReportCultureInfo)));
			AddTextReplacement("{Text}", GenerateOneLineDescription(list));
		}
		else
		{
			list.Add(new OneLineItemDescriptionParameter(ObjToDecorate.ModelNumber));
			AddTextReplacement("{Text}", GenerateOneLineDescription(list));
		}
	}

	public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
	{
		// Point is a value type, so every change here applies to a local copy until it is stored
		// in InsertionPoint.
		if (base.PageSizeType == PageSizeType.D)
		{
			bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;
			// On D-size pages the corner moves down by LoadInsertionPointY, adjusted by type.
			// Types 7 and 8 move 0.03 less; type 2 moves 0.02 more, type 3 0.042 more, and every
			// other type 0.033 more.
			if ((ObjToDecorate as OneLineBallastInterface).Type == ModelAppearanceType.BallastInterface.BallastInterface7)
			{
				bottmLeftCornerOfCell.Y -= OneLineDrawingConstants.LoadInsertionPointY - 0.03;
			}
			else if ((ObjToDecorate as OneLineBallastInterface).Type == ModelAppearanceType.BallastInterface.BallastInterface8)
			{
				bottmLeftCornerOfCell.Y -= OneLineDrawingConstants.LoadInsertionPointY - 0.03;
			}
			else if ((ObjToDecorate as OneLineBallastInterface).Type == ModelAppearanceType.BallastInterface.BallastInterface2)
			{
				bottmLeftCornerOfCell.Y -= OneLineDrawingConstants.LoadInsertionPointY + 0.02;
			}
			else if ((ObjToDecorate as OneLineBallastInterface).Type == ModelAppearanceType.BallastInterface.BallastInterface3)
			{
				bottmLeftCornerOfCell.Y -= OneLineDrawingConstants.LoadInsertionPointY + 0.042;
			}
			else
			{
				bottmLeftCornerOfCell.Y -= OneLineDrawingConstants.LoadInsertionPointY + 0.033;
			}
		}
		else
		{
			// Other page sizes move the corner up by LoadInsertionPointY, with no adjustment by
			// type.
			bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;
			bottmLeftCornerOfCell.Y += OneLineDrawingConstants.LoadInsertionPointY;
		}
		// The container offset is applied after the page-size adjustment, so it adds to whichever
		// branch ran.
		InsertionPoint = SetInsertionPointWithOffset(bottmLeftCornerOfCell);
		PageNumber = pageNumber;
	}

	private Point SetInsertionPointWithOffset(Point bottmLeftCornerOfCell)
	{
		// The offset is added only when the parent is a OneLineDevice whose container data exists,
		// marks it as part of a container, and has a nonzero height offset; otherwise the point is
		// returned unchanged.
		if (GetObjectToDecorateOfType<IOneLineBallastInterface>() is IOneLineBallastInterface { Parent: OneLineDevice parent } && parent.OneLineItemContainerData != null && parent.OneLineItemContainerData.IsPartOfContainer && parent.OneLineItemContainerData.HeightOffsetForContainer != 0.0)
		{
			bottmLeftCornerOfCell.Y += parent.OneLineItemContainerData.HeightOffsetForContainer;
		}
		return bottmLeftCornerOfCell;
	}
}
