/*
 * Builds the DialogManager's dialog list in code, one dialog object under the manager per entry.
 * Dialog<T> is the shared first step: it makes the object named after the index, adds the dialog
 * component with its dialogID set, and hands back in ui the transform that CanvasAt finds for the
 * canvas name. The per-dialog builders then fill that transform with texts, images, Spine
 * animations and buttons and store them in the dialog's fields. Several indices share a builder:
 * BasicOK serves two, Portal four, and Confirm four with different dialog classes and labels.
 * Tutor<T> adds the Board before a tutorial builder runs, which lets those builders look Board up
 * by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dialogs under the DialogManager, one per DialogIndex that the code shows, each named after
/// its index. A dialog's uGUI part is the canvas it looks up by name; the tutorial dialogs hold a
/// 3x3 board of candies (item00..item22) that their animation events play on.
/// </summary>
public static partial class Interface
{
	public static void Dialogs(DialogManager manager)
	{
		Transform m = manager.transform;
		// Every dialog is created while this list is built, so the creation order is the list
		// order; an index missing here has no dialog object.
		manager.dialogs = new List<BaseDialog>
		{
			BasicOK(m, DialogIndex.BaseOK), BasicOK(m, DialogIndex.ShopDialog), TutorialOK(m),
			Confirm<ConfirmationKDialog>(m, DialogIndex.Confirmation, "OK"), Confirm<ConfirmationKDialog>(m, DialogIndex.RateUsDialog, "Rate"), Confirm<ConfirmationKDialog>(m, DialogIndex.RemoveAdSuggestionDialog, "OK"),
			BasicTutorial(m), TutorialFinish(m), Portal(m, DialogIndex.PortalTutorialDialog), Portal(m, DialogIndex.IceCubeTutorialDialog),
			Portal(m, DialogIndex.MagicGlobeTutorialDialog), Portal(m, DialogIndex.BubbleWizardTutorialDialog), SweetTooth(m), PirateWitch(m),
			SlotWheel(m), Confirm<LoginFacebookDialog>(m, DialogIndex.LoginFacebookDialog, ""), MoreStars(m)
		};
	}

	private static T Dialog<T>(Transform m, DialogIndex id, string canvas, out Transform ui) where T : BaseDialog
	{
		// The object's name is the enum name of the index, e.g. DialogIndex.ShopDialog gives
		// ShopDialog.
		T dialog = Make.Ui(id.ToString(), m).Add<T>(d => d.dialogID = id);
		ui = CanvasAt(dialog.transform, canvas);
		return dialog;
	}

	private static BaseDialog BasicOK(Transform m, DialogIndex id)
	{
		Transform ui;
		BasicOKDialog d = Dialog<BasicOKDialog>(m, id, "NewUIDialog", out ui);
		d.message = Make.Text(ui, "message");
		return d;
	}

	private static BaseDialog TutorialOK(Transform m)
	{
		Transform ui;
		TutorialOKDialog d = Dialog<TutorialOKDialog>(m, DialogIndex.TutorialOK, "Content/NewTutorUIDialog", out ui);
		d.message = Make.Text(ui, "message");
		return d;
	}

	/// <summary>okLabel is the OK button's own label, kept when the caller gives none.</summary>
	private static BaseDialog Confirm<T>(Transform m, DialogIndex id, string okLabel) where T : ConfirmationKDialog
	{
		Transform ui;
		T d = Dialog<T>(m, id, "NewUIDialog", out ui);
		d.message = Make.Text(ui, "message");
		// The label is made under the object that Btn gives for btnOK; LoginFacebookDialog passes
		// an empty label.
		d.okButtonText = Make.Text(Btn(ui, "btnOK").transform, "label", okLabel);
		return d;
	}

	/// <summary>The dimmed background is beside the canvas, shown once the dialog has slid in.</summary>
	private static BaseDialog MoreStars(Transform m)
	{
		// The background is made under the manager first, before the dialog exists to parent it.
		GameObject background = Make.Ui("background", m);
		background.Add<Image>();
		Transform ui;
		MoreStarsDialog d = Dialog<MoreStarsDialog>(m, DialogIndex.MoreStarsDialog, "NewUIDialog", out ui);
		// Reparenting with false keeps its local layout, and as first sibling it comes before the
		// canvas, so uGUI draws it behind.
		background.transform.SetParent(d.transform, false);
		background.transform.SetAsFirstSibling();
		d.background = background;
		d.message = Make.Text(ui, "message");
		d.starText = Make.Text(ui, "starText");
		return d;
	}

	private static BaseDialog TutorialFinish(Transform m)
	{
		Transform ui;
		TutorialFinishedDialog d = Dialog<TutorialFinishedDialog>(m, DialogIndex.TutorialFinish, "NewUITutorFinishDialog", out ui);
		d.message = Make.Text(ui, "message");
		return d;
	}

	/// <summary>The basic rules in three steps (Animator "step"), with row, column and group
	/// highlights.</summary>
	private static BaseDialog BasicTutorial(Transform m)
	{
		Transform ui;
		BasicTutorialDialog d = Tutor<BasicTutorialDialog>(m, DialogIndex.BasicTutorial, out ui);
		// BasicTutorial, SweetTooth and PirateWitch get an Animator; the Portal and SlotWheel
		// tutorials do not.
		d.gameObject.Add<Animator>();
		d.message = Make.Text(ui, "message");
		d.actionTitle = Make.Text(ui, "actionTitle");
		// Board was made under ui by Tutor<T> before this point, so Find returns it.
		d.board = ui.Find("Board");
		d.rowHighlight = Make.Image(ui, "rowHighlight").gameObject;
		d.colunmHighlight = Make.Image(ui, "columnHighlight").gameObject;
		d.groupHighlight = Make.Image(ui, "groupHighlight").gameObject;
		d.step13ChosenAnim = Make.Spine(ui, "step13Chosen");
		d.step2ChosenAnim = Make.Spine(ui, "step2Chosen");
		d.btnNext = Btn(ui, "btnNext").GetComponent<Button>();
		d.btnRewatch = Btn(ui, "btnRewatch").GetComponent<Button>();
		return d;
	}

	/// <summary>Portal, ice cube, magic globe and bubble wizard tutorials: one page, two portals.</summary>
	private static BaseDialog Portal(Transform m, DialogIndex id)
	{
		Transform ui;
		PortalTutorialDialog d = Tutor<PortalTutorialDialog>(m, id, out ui);
		d.message = Make.Text(ui, "message");
		d.board = ui.Find("Board");
		d.portal1 = Make.Spine(ui, "portal1");
		d.portal2 = Make.Spine(ui, "portal2");
		d.step1ChosenAnim = Make.Spine(ui, "step1Chosen");
		d.btnNext = Btn(ui, "btnNext").GetComponent<Button>();
		return d;
	}

	private static BaseDialog SweetTooth(Transform m)
	{
		Transform ui;
		SweetToothTutorialDialog d = Tutor<SweetToothTutorialDialog>(m, DialogIndex.SweetToothTutorialDialog, out ui);
		d.gameObject.Add<Animator>();
		d.message = Make.Text(ui, "message");
		d.board = ui.Find("Board");
		d.tackeAnim = Make.Spine(ui, "tacke");
		d.tackeToungeAnim = Make.Spine(ui, "tackeTounge");
		d.step1ChosenAnim = Make.Spine(ui, "step1Chosen");
		d.candyBubble = Make.Image(ui, "candyBubble").gameObject;
		// The candy bubble starts at zero scale, showing nothing at first.
		d.candyBubble.transform.localScale = Vector3.zero;
		d.btnNext = Btn(ui, "btnNext").GetComponent<Button>();
		d.btnRewatch = Btn(ui, "btnRewatch").GetComponent<Button>();
		return d;
	}

	private static BaseDialog PirateWitch(Transform m)
	{
		Transform ui;
		PirateWitchTutorialDialog d = Tutor<PirateWitchTutorialDialog>(m, DialogIndex.PirateWitchTutorialDialog, out ui);
		d.gameObject.Add<Animator>();
		d.message = Make.Text(ui, "message");
		d.board = ui.Find("Board");
		d.hintBubble = Make.Image(ui, "hintBubble").gameObject;
		// Starts at zero scale like the sweet tooth's candy bubble.
		d.hintBubble.transform.localScale = Vector3.zero;
		d.rowHighlight = Make.Image(ui, "rowHighlight").gameObject;
		d.btnNext = Btn(ui, "btnNext").GetComponent<Button>();
		d.btnRewatch = Btn(ui, "btnRewatch").GetComponent<Button>();
		return d;
	}

	private static BaseDialog SlotWheel(Transform m)
	{
		Transform ui;
		SlotWheelTutorialDialog d = Tutor<SlotWheelTutorialDialog>(m, DialogIndex.SlotWheelTutorialDialog, out ui);
		d.message = Make.Text(ui, "message");
		d.board = ui.Find("Board");
		d.spineAnim = Make.Spine(ui, "slotWheel");
		d.candy1ChosenAnim = Make.Spine(ui, "candy1Chosen");
		d.candy2ChosenAnim = Make.Spine(ui, "candy2Chosen");
		d.btnNext = Btn(ui, "btnNext").GetComponent<Button>();
		return d;
	}

	/// <summary>A tutorial dialog: its canvas NewUIBasicTutorialDialog holding the Board of
	/// candies, each a Spine candy with its match effect.</summary>
	private static T Tutor<T>(Transform m, DialogIndex id, out Transform ui) where T : BaseDialog
	{
		T d = Dialog<T>(m, id, "NewUIBasicTutorialDialog", out ui);
		Transform board = Make.Ui("Board", ui).transform;
		// x and y run 0 to 2, naming items item00 to item22 with x first; x=2, y=0 is item20 at
		// local position (100, -100), so the grid is centred on the Board.
		for (int x = 0; x < 3; x++)
		{
			for (int y = 0; y < 3; y++)
			{
				SkeletonAnimation candy = Make.Spine(board, "item" + x + y);
				candy.transform.localPosition = new Vector3(100 * x - 100, 100 * y - 100);
				candy.transform.localScale = 100 * Vector3.one;
				candy.gameObject.Add<SpineAnimationManager>(s => s.isTutorial = true);
				// Each candy gets its own matchedEffect child, which the Civilization below holds.
				GameObject effect = Make.Spine(candy.transform, "matchedEffect", false).gameObject;
				candy.gameObject.Add<Civilization>(c =>
				{
					// (x + y) % 3 + 1 is 1, 2 or 3 by diagonal: 1 at (0,0), 2 at (1,0) and (0,1),
					// 3 at (1,1), and 1 again at (2,1).
					c.foodType = (CiviType)((x + y) % 3 + 1);
					c.matchedEffect = effect;
				});
			}
		}
		return d;
	}
}
