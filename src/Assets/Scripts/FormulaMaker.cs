/*
 * Runs an on-screen formula editor: a variable's formula is kept as a flat list of string tokens,
 * and a cursor marks where InsertStuff and Backspace edit it. The cursor is CursorIndex within the
 * expression named by CursorPlace, which is either "Main" or a vector component "V<id>" or
 * "YV<id>". Every edit works on a copy stripped of the "?" blank and "*" placeholder tokens,
 * changes it, rebuilds those placeholders, pushes an undo snapshot and calls DisplayExpression.
 * DisplayExpression gets RPN from ShuntingYardCalculator, and CreateLinearVariableDisplay builds
 * nested UI objects from it, adding clickable covers that move the cursor and deferring the
 * cursor's own placement until layout is done. A separate panel collects a new variable's name,
 * its scalar or vector kind and an optional slider range, and AcceptFormula checks the edited
 * formula, works out its dependencies and stores it in ObjectManager.Main.Variables.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class FormulaMaker : MonoBehaviour
{
	/// <summary>
	/// Working copy being edited. SetupFormulaDisplay replaces it with a fresh Variable built from
	/// the one passed in, so changes reach ObjectManager only through AcceptFormula.
	/// </summary>
	public Variable EditingVar = new Variable();
	/// <summary>
	/// Scene objects are addressed by fixed index throughout the class. For example, 32 is the
	/// blinking cursor image, 33 the template for clickable covers and 41 the parent of the live
	/// formula.
	/// </summary>
	public List<GameObject> UIObjects = new List<GameObject>();
	/// <summary>
	/// 0 means no tab is open. Open tabs are numbered from 1, and their button is UIObjects[tab +
	/// 1].
	/// </summary>
	int CurrentTab;
	public List<GameObject> Tabs = new List<GameObject>();
	Vector2 CanvasSize;
	/// <summary>
	/// Set in Start to the running instance.
	/// </summary>
	public static FormulaMaker FM;

	/// <summary>
	/// Guards SetupFormulaCreateVar so the panel layout is computed only once.
	/// </summary>
	bool CreateVarSet;

	/// <summary>
	/// Root of the last built expression. In editor mode it is destroyed before each rebuild. In
	/// static mode DisplayExpression leaves it pointing at the new container, which is how the
	/// caller receives it.
	/// </summary>
	public GameObject GG;
	/// <summary>
	/// The width includes the symbol-and-equals prefix. The height is the larger of the prefix and
	/// the expression.
	/// </summary>
	public Vector2 GGSize;

	/// <summary>
	/// Token position inside the selected expression. The cursor sits before the token at this
	/// index, so 0 is the start and Count is the end. The count includes the placeholder tokens.
	/// </summary>
	public int CursorIndex;
	/// <summary>
	/// Names the list the cursor edits: "Main" for Formula, or "V"/"YV" plus a VectorIdentity for
	/// the top or bottom component of a vector literal; see SelectExpression.
	/// </summary>
	public string CursorPlace = "Main";
	/// <summary>
	/// Flags that CombineProperties keeps when merging operands. They are matched as substrings and
	/// emitted in this order.
	/// </summary>
	List<string> ElementProperties = new List<string>()
	{
		"AddMinus",
		"Division",
		"Vector"
	};
	/// <summary>
	/// Buttons built by SetupVariableButtons; they are destroyed and rebuilt on each call.
	/// </summary>
	List<GameObject> VariableButtons = new List<GameObject>();
	/// <summary>
	/// Seconds until the next blink toggle in Update.
	/// </summary>
	float CursorTimer;
	bool CursorOn;


	/// <summary>
	/// Symbol shown left of the equals sign in editor mode. While it is non-null, DisplayExpression
	/// reuses it instead of rebuilding it. SetupFormulaDisplay destroys and clears it so the next
	/// display creates it again.
	/// </summary>
	ElementF SetAssigner;



	/// <summary>
	/// Describes what lies left and right of the cursor, as set by CheckBothCursor: 1 a number, 2
	/// another operand, 3 a bracket of an adjacent group, 4 a function, and 0 when nothing applies.
	/// NumberBoxSet reads these codes.
	/// </summary>
	public int IsLeftBy;
	public int IsRightBy;

	/// <summary>
	/// Deferred cursor placement. Cover builders set it when their position equals CursorIndex and
	/// CursorPlace. DisplayExpression runs it once after layout and scaling, so the cursor lands on
	/// final positions. When several builders match, the last one set wins.
	/// </summary>
	Action AfterCompleteDisplayCursor;

	/// <summary>
	/// Snapshots of Formula, the component formulas and the cursor, each taken before a change. Any
	/// new edit clears Redos.
	/// </summary>
	public Stack<FormulaSave> Undos = new Stack<FormulaSave>();
	public Stack<FormulaSave> Redos = new Stack<FormulaSave>();

	/// <summary>
	/// Set once the equals sign has its cover. UIObjects[29] is reused across sessions, and each
	/// SetCover call instantiates another cover on it.
	/// </summary>
	bool SetEqualsCover;
	/// <summary>
	/// Validity code of the main expression from the most recent display, read by AcceptFormula: 0
	/// fine, 1 vector times vector, 2 vector variable whose result is not a vector, 3 scalar added
	/// to or subtracted from a vector, 4 vector raised to a power. Later writes overwrite earlier
	/// ones.
	/// </summary>
	int AcceptableFormula;

	/// <summary>
	/// Sizes the four tab buttons UIObjects[2..5] to a quarter of the canvas width each and lines
	/// them up. On a 1080-wide canvas they are 270 wide at x 0, 270, 540 and 810. Each tab page
	/// gets the full canvas width so SetTab can slide between pages by whole widths.
	/// </summary>
	void Start()
    {
		// The size of UIObjects[7] is taken as the canvas size that later layout divides.
		CanvasSize = UIObjects[7].GetComponent<RectTransform>().sizeDelta;

		for (int i = 0; i < 4; i++)
		{
			UIObjects[i + 2].GetComponent<RectTransform>().sizeDelta = new Vector2(CanvasSize.x / 4f, UIObjects[i + 2].GetComponent<RectTransform>().sizeDelta.y);
			UIObjects[i + 2].GetComponent<RectTransform>().anchoredPosition = new Vector2(CanvasSize.x / 4f * i, UIObjects[i + 2].GetComponent<RectTransform>().anchoredPosition.y);
		}
		FM = this;
		for (int i = 0; i < Tabs.Count; i++)
		{
			Tabs[i].GetComponent<RectTransform>().sizeDelta = new Vector2(CanvasSize.x, Tabs[i].GetComponent<RectTransform>().sizeDelta.y);
		}
    }

    /// <summary>
    /// Blinks the cursor image every 0.5 s. SetCursorPlace resets the timer and shows the cursor,
    /// so it is visible right after a move.
    /// </summary>
    void Update()
    {
		if (CursorTimer > 0)
		{
			CursorTimer -= Time.deltaTime;
		}
		else
		{
			UIObjects[32].GetComponent<Image>().enabled = !CursorOn;
			CursorOn = !CursorOn;
			CursorTimer = 0.5f;
		}
    }

	public void SetupVariableButtons()
	{
		for (int i = 0; i < VariableButtons.Count; i++)
		{
			Destroy(VariableButtons[i]);
		}
		VariableButtons.Clear();

		// Buttons are square, as tall as the row.
		float ButtonSize = UIObjects[34].GetComponent<RectTransform>().rect.height;

		UIObjects[35].GetComponent<RectTransform>().sizeDelta = new Vector2(ButtonSize, ButtonSize);
		List<string> BeginDisp = new List<string>();
		List<string> EndDisp = new List<string>();

		for (int i = 0; i < ObjectManager.Main.Variables.Count; i++)
		{
			// The edited variable and anything already derived from it are left out, so a formula
			// cannot refer back to the variable being defined.
			if (ObjectManager.Main.Variables[i].Symbol == EditingVar.Symbol || ObjectManager.Main.Variables[i].DerivedFrom.Contains(EditingVar.Symbol))
			{
				continue;
			}
			if (!ObjectManager.Main.Variables[i].IsVector)
			{
				BeginDisp.Add(ObjectManager.Main.Variables[i].Symbol);
			}
			else
			{
				// Whole-vector forms are offered only for a vector variable; a scalar formula may
				// use only magnitudes and components.
				if (EditingVar.IsVector)
				{
					BeginDisp.Add("@" + ObjectManager.Main.Variables[i].Symbol);
					BeginDisp.Add("@" + ObjectManager.Main.Variables[i].Symbol + "[N]");
					EndDisp.Add("@" + ObjectManager.Main.Variables[i].Symbol + "[P]");
					EndDisp.Add(ObjectManager.Main.Variables[i].Symbol + "[M]");
					EndDisp.Add(ObjectManager.Main.Variables[i].Symbol + "[x]");
					EndDisp.Add(ObjectManager.Main.Variables[i].Symbol + "[y]");
				}
				else
				{
					BeginDisp.Add(ObjectManager.Main.Variables[i].Symbol + "[M]");
					EndDisp.Add(ObjectManager.Main.Variables[i].Symbol + "[x]");
					EndDisp.Add(ObjectManager.Main.Variables[i].Symbol + "[y]");
				}
			}
		}
		BeginDisp.AddRange(EndDisp);

		for (int i = 0; i < BeginDisp.Count; i++)
		{
			GameObject VariableButton = Instantiate(UIObjects[35], UIObjects[34].transform);
			VariableButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(i * ButtonSize, 0);

			// The label is built under UIObjects[9] first and then moved into the button.
			CreateVariableDisplay(Color.white, true, UIObjects[9].transform, BeginDisp[i], out ElementF VariableDisplay);
			VariableDisplay.Realtime.transform.SetParent(VariableButton.transform.GetChild(0));
			// The [N] and [P] forms carry an extra mark above the text and are shrunk further
			// before the common 0.8 scale.
			if (BeginDisp[i].Contains("[N]") || BeginDisp[i].Contains("[P]"))
			{
				VariableDisplay.Realtime.transform.localScale *= 0.85f;
				VariableDisplay.SizeDelta *= 0.85f;
			}
			VariableButton.transform.GetChild(0).GetChild(0).localScale *= 0.8f;
			VariableDisplay.SizeDelta *= 0.8f;

			VariableButton.SetActive(true);

			// Fits the label into the button minus a 20 px margin on each side, then centres it.
			// With ButtonSize 200 and a label width of 100, x = -100 + 20 + (160 - 100) / 2 = -50.
			if (ButtonSize - 40 < VariableDisplay.SizeDelta.x)
			{
				Transform DisplayTransform = VariableButton.transform.GetChild(0).GetChild(0);
				DisplayTransform.localScale = (Vector2)DisplayTransform.localScale * (Vector2.one * (ButtonSize - 40) / VariableDisplay.SizeDelta.x);
				VariableDisplay.SizeDelta = Vector2.one * (ButtonSize - 40);
			}
			VariableDisplay.Realtime.GetComponent<RectTransform>().anchoredPosition = new Vector2(-ButtonSize / 2 + 20 + ((ButtonSize - 40) - VariableDisplay.SizeDelta.x) / 2, 0);
			VariableButtons.Add(VariableButton);
			// Copied per iteration so each listener inserts its own symbol.
			string Varr = BeginDisp[i];
			VariableButton.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
			{
				//Press Button
				InsertStuff(Varr);
			});
		}
		// The row width is button size times button count, so every button lies inside it.
		UIObjects[34].GetComponent<RectTransform>().sizeDelta = new Vector2(ButtonSize * BeginDisp.Count, UIObjects[34].GetComponent<RectTransform>().sizeDelta.y);
	}

	/// <summary>
	/// Pushes the state as it is before a change; callers invoke it before writing the new list.
	/// Any new edit discards the redo history.
	/// </summary>
	void SaveExpression()
	{
		Undos.Push(new FormulaSave(EditingVar.Formula.DeepClone(), VectorVarToSerial(EditingVar.VectorComponents).DeepClone(), CursorIndex, CursorPlace));
		Redos.Clear();
	}
	/// <summary>
	/// Moves the current state onto Redos, restores the newest undo snapshot and redraws. Does
	/// nothing when there is no history.
	/// </summary>
	public void Undo()
	{
		if (Undos.Count == 0)
		{
			return;
		}
		Redos.Push(new FormulaSave(EditingVar.Formula.DeepClone(), VectorVarToSerial(EditingVar.VectorComponents).DeepClone(), CursorIndex, CursorPlace));
		FormulaSave VarRevert = Undos.Pop();

		EditingVar.Formula = VarRevert.Formula;
		EditingVar.VectorComponents = SerialToVectorVar(VarRevert.VectorComponents);
		CursorPlace = VarRevert.CursorPlace;
		CursorIndex = VarRevert.CursorIndex;
		DisplayExpression(Color.white, UIObjects[9].transform, EditingVar.Formula, EditingVar.VectorComponents, EditingVar.Symbol, true);
	}
	/// <summary>
	/// Mirror of Undo: the current state goes onto Undos and the newest redo snapshot is restored.
	/// </summary>
	public void Redo()
	{
		if (Redos.Count == 0)
		{
			return;
		}
		Undos.Push(new FormulaSave(EditingVar.Formula.DeepClone(), VectorVarToSerial(EditingVar.VectorComponents).DeepClone(), CursorIndex, CursorPlace));
		FormulaSave VarRevert = Redos.Pop();

		EditingVar.Formula = VarRevert.Formula;
		EditingVar.VectorComponents = SerialToVectorVar(VarRevert.VectorComponents);
		CursorPlace = VarRevert.CursorPlace;
		CursorIndex = VarRevert.CursorIndex;
		DisplayExpression(Color.white, UIObjects[9].transform, EditingVar.Formula, EditingVar.VectorComponents, EditingVar.Symbol, true);
	}

	/// <summary>
	/// Builds the visual form of Expression. With FM true it rebuilds the live editor under
	/// UIObjects[41], with click covers. With FM false it makes a coloured, non-interactive copy
	/// under par and leaves it in GG. Vector components are drawn first and stored in each
	/// VectorVar.Realtime, so the main pass can move them into the braces of the matching vector
	/// literal.
	/// </summary>
	public void DisplayExpression(Color col, Transform par, List<string> Expression, List<VectorVar> VectorVars, string Symbol, bool FM)
	{
		if (FM)
		{
			// Editor mode discards the previous build first. Static builds are left for the
			// caller, who receives them through GG.
			Destroy(GG);
		}
		GameObject DispPar = null;

		Queue<TID> ExpressionRPN = ShuntingYardCalculator.GetRPN(Expression.ToArray());

		// Start is the x where the expression begins, after the symbol and equals sign. SetY is
		// the minimum height the prefix imposes.
		float Start = 0f;
		float SetY = 150f;


		// The symbol and equals sign are built only once per editing session; later calls just
		// skip their width.
		if (SetAssigner == null && FM)
		{
			UIObjects[41].GetComponent<RectTransform>().anchoredPosition = new Vector2(-CanvasSize.x / 2 + CanvasSize.x / 10f, 0f);
			CreateVariableDisplay(col, true, UIObjects[41].transform, Symbol, out ElementF SymbolDisplay);
			SymbolDisplay.Realtime.GetComponent<RectTransform>().anchoredPosition = new Vector2(Start, 0);
			Start = SymbolDisplay.SizeDelta.x;
			SetY = SymbolDisplay.SizeDelta.y;

			UIObjects[29].transform.SetParent(UIObjects[41].transform);

			UIObjects[29].GetComponent<RectTransform>().anchoredPosition = new Vector2(Start, 0);

			Start += UIObjects[29].GetComponent<RectTransform>().sizeDelta.x;

			SetAssigner = SymbolDisplay;
		}
		else if (!FM)
		{
			// Static mode puts everything in a new container. It draws the symbol and equals sign
			// only when a symbol is given. The equals sign is copied from the editor's,
			// recoloured, and loses its third child if it has one.
			DispPar = Instantiate(UIObjects[11], par);
			DispPar.GetComponent<RectTransform>().anchoredPosition = new Vector2(-CanvasSize.x / 2 + CanvasSize.x / 10f, 0f);
			if (Symbol != string.Empty)
			{
				CreateVariableDisplay(col, false, DispPar.transform, Symbol, out ElementF SymbolDisplay);
				SymbolDisplay.Realtime.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
				Start = SymbolDisplay.SizeDelta.x;
				SetY = SymbolDisplay.SizeDelta.y;

				GameObject Equal = Instantiate(UIObjects[29], DispPar.transform);
				Equal.transform.GetChild(0).GetComponent<Image>().color = col;
				Equal.transform.GetChild(1).GetComponent<Image>().color = col;
				if (Equal.transform.childCount > 2)
				{
					Destroy(Equal.transform.GetChild(2).gameObject);
				}
				Equal.GetComponent<RectTransform>().anchoredPosition = new Vector2(Start, 0);
				Start += Equal.GetComponent<RectTransform>().sizeDelta.x;
			}
		}
		else
		{
			// Reused prefix: only its width is added.
			Start += SetAssigner.SizeDelta.x + UIObjects[29].GetComponent<RectTransform>().sizeDelta.x;
		}
		// Places the cursor right after the equals sign for index 0, which still shows it when the
		// expression is empty. A first token's own cover can override this through
		// AfterCompleteDisplayCursor.
		if (FM && CursorIndex == 0)
		{
			UIObjects[32].GetComponent<RectTransform>().anchoredPosition = new Vector2(UIObjects[29].GetComponent<RectTransform>().anchoredPosition.x + UIObjects[29].GetComponent<RectTransform>().sizeDelta.x, UIObjects[29].GetComponent<RectTransform>().anchoredPosition.y);
		}

		if (VectorVars == null)
		{
			VectorVars = new List<VectorVar>();
		}

		// Components get the part identifiers "V"+id (top, Y false) and "YV"+id (bottom), so their
		// covers edit the right list.
		for (int k = 0; k < VectorVars.Count; k++)
		{
			Queue<TID> ComponentRPN = ShuntingYardCalculator.GetRPN(VectorVars[k].Formula.ToArray());
			Vector2 SizeDelta = Vector2.zero;

			if (FM)
			{
				if (VectorVars[k].Y)
				{
					CreateLinearVariableDisplay(col, UIObjects[41].transform, ComponentRPN, null, out VectorVars[k].Realtime, out SizeDelta, "YV" + VectorVars[k].VectorIdentity);
				}
				else
				{
					CreateLinearVariableDisplay(col, UIObjects[41].transform, ComponentRPN, null, out VectorVars[k].Realtime, out SizeDelta, "V" + VectorVars[k].VectorIdentity);
				}
			}
			else
			{
				CreateLinearVariableDisplay(col, DispPar.transform, ComponentRPN, null, out VectorVars[k].Realtime, out SizeDelta, string.Empty);
			}
			VectorVars[k].SizeDeltaX = SizeDelta.x;
			VectorVars[k].SizeDeltaY = SizeDelta.y;
		}
		Vector2 Creation = Vector2.zero;
		// Reset after the components are drawn, so only flags from the main expression remain for
		// AcceptFormula.
		AcceptableFormula = 0;
		if (FM)
		{
			CreateLinearVariableDisplay(col, UIObjects[41].transform, ExpressionRPN, VectorVars, out GG, out Creation, "Main");
		}
		else
		{
			CreateLinearVariableDisplay(col, DispPar.transform, ExpressionRPN, VectorVars, out GG, out Creation, string.Empty);
		}
		// The total width adds the prefix to the expression; the height takes the taller of the
		// two.
		GGSize.x = Start + Creation.x;
		GGSize.y = Creation.y;
		if (SetY > Creation.y)
		{
			GGSize.y = SetY;
		}
		if (GG != null)
		{
			// The expression is placed right after the prefix.
			GG.GetComponent<RectTransform>().anchoredPosition = new Vector2(Start, 0);
		}
		if (!FM)
		{
			GG = DispPar;
		}
		// Shrinks the editor formula to fit. If it is taller than the canvas height minus 480 and
		// that ratio is the tighter one, it scales by height; otherwise it scales by width when
		// too wide. For size (2000, 300) on a (1000, 1920) canvas only the width check fires,
		// giving a scale of 0.5.
		if (FM)
		{
			if (GGSize.y > Database.CanvasSize.y - 480 && (Database.CanvasSize.y - 480) / GGSize.y < Database.CanvasSize.x / GGSize.x)
			{
				GG.transform.localScale *= (Database.CanvasSize.y - 480) / GGSize.y;
			}
			else if (GGSize.x > Database.CanvasSize.x)
			{
				GG.transform.localScale *= Database.CanvasSize.x / GGSize.x;
			}
		}
		// Runs after scaling so the cursor is placed against final positions.
		if (FM && (AfterCompleteDisplayCursor != null))
		{
			AfterCompleteDisplayCursor?.Invoke();
			AfterCompleteDisplayCursor = null;
		}
	}

	/// <summary>
	/// Returns the list itself, not a copy: Formula for "Main", or the component whose "V"/"YV" +
	/// VectorIdentity equals PartIdentifier. An unknown identifier falls back to Formula. The
	/// editing methods copy the list before changing tokens.
	/// </summary>
	List<string> SelectExpression(string PartIdentifier)
	{
		List<string> LowerExpression = EditingVar.Formula;

		if (PartIdentifier != "Main")
		{
			for (int i = 0; i < EditingVar.VectorComponents.Count; i++)
			{
				string VectorID = string.Empty;
				if (EditingVar.VectorComponents[i].Y)
				{
					VectorID = "YV" + EditingVar.VectorComponents[i].VectorIdentity;
				}
				else
				{
					VectorID = "V" + EditingVar.VectorComponents[i].VectorIdentity;
				}
				if (PartIdentifier == VectorID)
				{
					return EditingVar.VectorComponents[i].Formula;
				}
			}
		}
		return LowerExpression;
	}

	/// <summary>
	/// Moves the cursor image next to a cover and records the edit position. The cursor is parented
	/// to the cover's parent only while its anchoredPosition is set in that space, then returned.
	/// Transform.SetParent keeps world position by default, so the cursor stays where it was just
	/// placed.
	/// </summary>
	public void SetCursorPlace(GameObject Pos, Vector2 Offset, int index, string cursorPlace)
	{
		Transform ProTransform = UIObjects[32].transform.parent;

		UIObjects[32].transform.SetParent(Pos.transform.parent);
		UIObjects[32].GetComponent<RectTransform>().anchoredPosition = Pos.GetComponent<RectTransform>().anchoredPosition + Offset;
		UIObjects[32].transform.SetParent(ProTransform);

		CursorIndex = index;
		CursorPlace = cursorPlace;

		UIObjects[32].GetComponent<Image>().enabled = true;
		CursorOn = true;
		CursorTimer = 0.5f;

		// Refreshes IsLeftBy and IsRightBy for NumberBoxSet.
		CheckBothCursor(out IsLeftBy, out IsRightBy, out _, out _);
	}
	/// <summary>
	/// Used by the fraction bar's end boxes, counting brackets from the "/" token. End true jumps
	/// past the fraction's last closing bracket; End false jumps to its first opening bracket. In (
	/// ( a ) / ( b ) ) with "/" at 4, the forward scan hits depth -1 at the final ")" (8), giving
	/// 9. The backward scan from 3 reaches depth -1 at 0. If no bracket is unmatched, the index is
	/// unchanged.
	/// </summary>
	public void SetCursorPlaceFraction(GameObject Pos, Vector2 Offset, int index, string cursorPlace, bool End)
	{
		List<string> SpecExpr = SelectExpression(cursorPlace);
		if (End)
		{
			int rr = 0;
			for (int i = index; i < SpecExpr.Count; i++)
			{
				if (SpecExpr[i] == "(")
				{
					rr++;
				}
				else if (SpecExpr[i] == ")")
				{
					rr--;
				}
				if (rr == -1)
				{
					index = i + 1;
					break;
				}
			}
		}
		else
		{
			int rr = 0;
			for (int i = index - 1; i > -1; i--)
			{
				if (SpecExpr[i] == ")")
				{
					rr++;
				}
				else if (SpecExpr[i] == "(")
				{
					rr--;
				}
				if (rr == -1)
				{
					index = i;
					break;
				}
			}
		}

		Transform ProTransform = UIObjects[32].transform.parent;

		UIObjects[32].transform.SetParent(Pos.transform.parent);
		UIObjects[32].GetComponent<RectTransform>().anchoredPosition = Pos.GetComponent<RectTransform>().anchoredPosition + Offset;
		UIObjects[32].transform.SetParent(ProTransform);

		CursorIndex = index;
		CursorPlace = cursorPlace;

		UIObjects[32].GetComponent<Image>().enabled = true;
		CursorOn = true;
		CursorTimer = 0.5f;

		CheckBothCursor(out IsLeftBy, out IsRightBy, out _, out _);
	}

	/// <summary>
	/// Copies the typed number into the preview block and widens the block to the text's preferred
	/// width times its scale, plus 36.
	/// </summary>
	public void SetNumberBlock()
	{
		UIObjects[1].transform.GetChild(0).GetComponent<Text>().text = UIObjects[0].GetComponent<InputField>().text;
		UIObjects[1].GetComponent<RectTransform>().sizeDelta = new Vector2(LayoutUtility.GetPreferredWidth(UIObjects[1].transform.GetChild(0).gameObject.GetComponent<RectTransform>()) * UIObjects[1].transform.GetChild(0).transform.localScale.x + 36f, UIObjects[1].GetComponent<RectTransform>().sizeDelta.y);
	}

	/// <summary>
	/// Adds invisible buttons over an element so a click puts the cursor at its token positions.
	/// Ordinary elements get two halves: the left sets the cursor at index and the right after it.
	/// The right half is 1 token later, or 3 for a "Bracket" element, whose index is the outer "("
	/// of "(", F, "(". A "?" blank gets one full cover that centres the cursor, and the "=" sign
	/// gets one cover that sets index 0.
	/// </summary>
	void SetCover(ElementF ThingToCover, int index, string place)
	{
		if (!ThingToCover.Properties.Contains("?") && !ThingToCover.Properties.Contains("="))
		{
			Vector2 Offset = Vector2.zero;
			// Elements marked "+" (operator signs and the Neg sign) shift their covers left by
			// half their own rect width.
			if (ThingToCover.Properties.Contains("+"))
			{
				Offset = new Vector2(-ThingToCover.Realtime.GetComponent<RectTransform>().sizeDelta.x / 2, 0);
			}
			GameObject LeftCover = Instantiate(UIObjects[33], ThingToCover.Realtime.transform);
			LeftCover.GetComponent<RectTransform>().anchoredPosition = Vector2.zero + Offset;
			LeftCover.GetComponent<RectTransform>().sizeDelta = new Vector2(ThingToCover.SizeDelta.x / 2, ThingToCover.SizeDelta.y);
			LeftCover.GetComponent<Button>().onClick.AddListener(() =>
			{
				SetCursorPlace(LeftCover, Vector2.zero, index, place);
			});

			GameObject RightCover = Instantiate(UIObjects[33], ThingToCover.Realtime.transform);
			RightCover.GetComponent<RectTransform>().anchoredPosition = new Vector2(ThingToCover.SizeDelta.x / 2, 0) + Offset;
			RightCover.GetComponent<RectTransform>().sizeDelta = new Vector2(ThingToCover.SizeDelta.x / 2, ThingToCover.SizeDelta.y);
			int addition = 1;
			if (ThingToCover.Properties.Contains("Bracket"))
			{
				addition += 2;
			}
			RightCover.GetComponent<Button>().onClick.AddListener(() =>
			{
				SetCursorPlace(RightCover, new Vector2(ThingToCover.SizeDelta.x / 2, 0), index + addition, place);
			});

			LeftCover.SetActive(true);
			RightCover.SetActive(true);

			// Operator signs never claim the deferred cursor; only operands and brackets do.
			if (!ThingToCover.Properties.Contains("+"))
			{
				if (CursorIndex == index && CursorPlace == place)
				{
					AfterCompleteDisplayCursor = delegate ()
					{
						SetCursorPlace(LeftCover, Vector2.zero, index, place);
					};
				}
				else if (CursorIndex == index + addition && CursorPlace == place)
				{
					AfterCompleteDisplayCursor = delegate ()
					{
						SetCursorPlace(RightCover, new Vector2(ThingToCover.SizeDelta.x / 2, 0), index + addition, place);
					};
				}
			}
		}
		else if (ThingToCover.Properties.Contains("?"))
		{
			GameObject LeftCover = Instantiate(UIObjects[33], ThingToCover.Realtime.transform);
			LeftCover.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			LeftCover.GetComponent<RectTransform>().sizeDelta = new Vector2(ThingToCover.SizeDelta.x, ThingToCover.SizeDelta.y);
			LeftCover.GetComponent<Button>().onClick.AddListener(() =>
			{
				SetCursorPlace(LeftCover, new Vector2(ThingToCover.SizeDelta.x / 2, 0), index, place);
			});

			LeftCover.SetActive(true);
			if (CursorIndex == index && CursorPlace == place)
			{
				AfterCompleteDisplayCursor = delegate ()
				{
					SetCursorPlace(LeftCover, new Vector2(ThingToCover.SizeDelta.x / 2, 0), index, place);
				};
			}
		}
		else if (ThingToCover.Properties.Contains("="))
		{
			GameObject LeftCover = Instantiate(UIObjects[33], ThingToCover.Realtime.transform);
			LeftCover.GetComponent<RectTransform>().anchoredPosition = new Vector2(-ThingToCover.SizeDelta.x / 2, 0);
			LeftCover.GetComponent<RectTransform>().sizeDelta = new Vector2(ThingToCover.SizeDelta.x, ThingToCover.SizeDelta.y);
			LeftCover.GetComponent<Button>().onClick.AddListener(() =>
			{
				SetCursorPlace(LeftCover, new Vector2(ThingToCover.SizeDelta.x, 0), index, place);
			});

			LeftCover.SetActive(true);
		}
	}

	/// <summary>
	/// Evaluates the RPN queue on a stack of ElementF items (size, properties, object) instead of
	/// numbers. Each operand pushes a display, each function pops one and pushes it wrapped, and
	/// each operator pops right then left and pushes the combined layout. An empty PartIdentifier
	/// means a coloured static display without covers; otherwise covers are added for that
	/// expression. An empty queue gives null and zero size.
	/// </summary>
	void CreateLinearVariableDisplay(Color col, Transform par, Queue<TID> inputQueue, List<VectorVar> vectorVars, out GameObject DisplayedLinear, out Vector2 SizeDelta, string PartIdentifier)
	{
		if (inputQueue.Count == 0)
		{
			DisplayedLinear = null;
			SizeDelta = Vector2.zero;
			return;
		}
		Stack<ElementF> elementStackCalculator = new Stack<ElementF>();

		while (inputQueue.Count != 0)
		{
			TID Token = inputQueue.Dequeue();
			string ExpressionSymbol = Token.Content;
			int IDofS = Token.ID;

			// Operand branch. A token with "@" that is a number once "@" is removed is a vector
			// literal naming a VectorIdentity. Other tokens, including vector variables such as
			// "@S", are drawn by CreateVariableDisplay.
			if (Array.IndexOf(ShuntingYardCalculator.Functions, ExpressionSymbol) < 0 && Array.IndexOf(ShuntingYardCalculator.Operators, ExpressionSymbol) < 0)
			{
				if (!ExpressionSymbol.Contains("@") || !float.TryParse(ExpressionSymbol.Replace("@", string.Empty), out _))
				{
					CreateVariableDisplay(col, PartIdentifier != string.Empty, par, ExpressionSymbol, out ElementF Creation);

					if (PartIdentifier != string.Empty)
					{
						SetCover(Creation, IDofS, PartIdentifier);
					}

					elementStackCalculator.Push(Creation);
				}
				else
				{
					string LowerSymbol = ExpressionSymbol.Replace("@", string.Empty);

					// Vector literal: a left brace, the stored top and bottom components and a
					// right brace, all inside one container.
					GameObject Vector = Instantiate(UIObjects[11], par);
					GameObject VectorBrace = Instantiate(UIObjects[30], Vector.transform);

					if (PartIdentifier == string.Empty)
					{
						VectorBrace.transform.GetChild(0).GetComponent<Image>().color = col;
						VectorBrace.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = col;
						VectorBrace.transform.GetChild(0).GetChild(1).GetComponent<Image>().color = col;
					}
					VectorBrace.SetActive(true);

					VectorBrace.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
					float LongestVariable = 0;
					GameObject TopVar = null;
					GameObject BottomVar = null;
					float TopVarLength = 0;
					float BottomVarLength = 0;

					// In editor mode each literal gets a 40-wide cover before its left brace
					// (cursor at the literal's index) and one after its right brace (index + 1).
					if (PartIdentifier != string.Empty)
					{
						GameObject LeftCover = Instantiate(UIObjects[33], Vector.transform);
						LeftCover.GetComponent<RectTransform>().anchoredPosition = new Vector2(-40, 0);
						LeftCover.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 400);
						LeftCover.GetComponent<Button>().onClick.AddListener(() =>
						{
							SetCursorPlace(LeftCover, new Vector2(40, 0), IDofS, PartIdentifier);
						});

						LeftCover.SetActive(true);
						if (CursorIndex == IDofS && CursorPlace == PartIdentifier)
						{
							AfterCompleteDisplayCursor = delegate ()
							{
								SetCursorPlace(LeftCover, Vector2.zero, IDofS, PartIdentifier);
							};
						}
					}

					for (int i = 0; i < vectorVars.Count; i++)
					{
						if (vectorVars[i].VectorIdentity == LowerSymbol)
						{
							// Components taller than 200 are scaled down to 200, so one 400 high
							// is halved in both size and scale.
							if (vectorVars[i].SizeDeltaY > 200)
							{
								float Shrink = 200 / vectorVars[i].SizeDeltaY;
								vectorVars[i].SizeDeltaX *= Shrink;
								vectorVars[i].SizeDeltaY *= Shrink;
								vectorVars[i].Realtime.transform.localScale *= Shrink;
							}

							if (LongestVariable < vectorVars[i].SizeDeltaX)
							{
								LongestVariable = vectorVars[i].SizeDeltaX;
							}

							vectorVars[i].Realtime.transform.SetParent(Vector.transform);
							if (!vectorVars[i].Y)
							{
								TopVar = vectorVars[i].Realtime;
								TopVarLength = vectorVars[i].SizeDeltaX;
							}
							else
							{
								BottomVar = vectorVars[i].Realtime;
								BottomVarLength = vectorVars[i].SizeDeltaX;
							}
						}
					}

					// The longer component starts at x 60, and the shorter is centred against it.
					// The top component sits at y 100 and the bottom at -100.
					if (TopVarLength > BottomVarLength)
					{
						TopVar.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, 100);
						BottomVar.GetComponent<RectTransform>().anchoredPosition = new Vector2(60 + (TopVarLength - BottomVarLength) / 2, -100);
					}
					else
					{
						BottomVar.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, -100);
						TopVar.GetComponent<RectTransform>().anchoredPosition = new Vector2(60 + (BottomVarLength - TopVarLength) / 2, 100);
					}

					GameObject VectorBrace2 = Instantiate(UIObjects[31], Vector.transform);

					if (PartIdentifier == string.Empty)
					{
						VectorBrace2.transform.GetChild(0).GetComponent<Image>().color = col;
						VectorBrace2.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = col;
						VectorBrace2.transform.GetChild(0).GetChild(1).GetComponent<Image>().color = col;
					}

					VectorBrace2.GetComponent<RectTransform>().anchoredPosition = new Vector2(LongestVariable + 60, 0);

					if (PartIdentifier != string.Empty)
					{
						GameObject RightCover = Instantiate(UIObjects[33], Vector.transform);
						RightCover.GetComponent<RectTransform>().anchoredPosition = new Vector2(LongestVariable + 120, 0);
						RightCover.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 400);
						RightCover.GetComponent<Button>().onClick.AddListener(() =>
						{
							SetCursorPlace(RightCover, Vector2.zero, IDofS + 1, PartIdentifier);
						});
						RightCover.SetActive(true);
						if (CursorIndex == IDofS + 1 && CursorPlace == PartIdentifier)
						{
							AfterCompleteDisplayCursor = delegate ()
							{
								SetCursorPlace(RightCover, Vector2.zero, IDofS + 1, PartIdentifier);
							};
						}

					}

					VectorBrace2.SetActive(true);

					// The literal's size is the longest component plus 120 for the braces, by 420
					// high, tagged "Vector".
					elementStackCalculator.Push(new ElementF(new Vector2(LongestVariable + 120, 420), "Vector", Vector));
				}
			}
			else if (Array.IndexOf(ShuntingYardCalculator.Functions, ExpressionSymbol) >= 0)
			{
				CreateFunction(col, par, ExpressionSymbol, IDofS, PartIdentifier, elementStackCalculator.Pop(), out ElementF Creation);
				elementStackCalculator.Push(Creation);
			}
			else
			{
				string SpecProps = string.Empty;

				// Right is popped first because it was pushed last. A unary operator leaves Left
				// null.
				ElementF Left;
				ElementF Right = elementStackCalculator.Pop();
				if (elementStackCalculator.Count > 0)
				{
					Left = elementStackCalculator.Pop();
				}
				else
				{
					Left = null;
				}
				GameObject DispPar = Instantiate(UIObjects[11], par);

				Vector2 CumVector = Vector2.zero;

				Right.Realtime.transform.SetParent(DispPar.transform);
				if (Left != null)
				{
					Left.Realtime.transform.SetParent(DispPar.transform);
				}

				// Multiplication places the operands side by side. An operand that is a sum or
				// difference ("AddMinus") gets brackets and loses the flag, so it is not bracketed
				// again higher up.
				if (ExpressionSymbol == "*")
				{
					if (Left.Properties.Contains("AddMinus"))
					{
						CreateBrackets(col, true, IDofS, PartIdentifier, DispPar, 0, Left.SizeDelta, out float BracketStart, out CumVector.x);
						Left.Realtime.GetComponent<RectTransform>().anchoredPosition = new Vector2(BracketStart, 0);
						Left.Properties = Left.Properties.Replace("AddMinus", string.Empty);
					}
					else
					{
						Left.Realtime.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
						CumVector.x += Left.SizeDelta.x;
					}
					if (Right.Properties.Contains("AddMinus"))
					{
						CreateBrackets(col, true, IDofS, PartIdentifier, DispPar, CumVector.x, Right.SizeDelta, out float BracketStart, out CumVector.x);
						Right.Realtime.GetComponent<RectTransform>().anchoredPosition = new Vector2(BracketStart, 0);
						Right.Properties = Right.Properties.Replace("AddMinus", string.Empty);
					}
					else
					{
						Right.Realtime.GetComponent<RectTransform>().anchoredPosition = new Vector2(CumVector.x, 0);
						CumVector.x += Right.SizeDelta.x;
					}

					if (Right.SizeDelta.y > Left.SizeDelta.y)
					{
						CumVector.y = Right.SizeDelta.y;
					}
					else
					{
						CumVector.y = Left.SizeDelta.y;
					}

					// Two vectors multiplied set code 1.
					if (Left.Properties.Contains("Vector") && Right.Properties.Contains("Vector"))
					{
						AcceptableFormula = 1;
					}
				}
				else if (ExpressionSymbol == "^")
				{
					// A power with no base gets a 200 by 200 placeholder, so the layout still has
					// a width.
					if (Left == null)
					{
						Left = new ElementF(new Vector2(200, 200), string.Empty, null);
					}
					else
					{
						Left.Realtime.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

						if (Left.Properties.Contains("Vector"))
						{
							AcceptableFormula = 4;
						}
					}

					if (Right.SizeDelta.y > Left.SizeDelta.y)
					{
						CumVector.y = Right.SizeDelta.y;
					}
					else
					{
						CumVector.y = Left.SizeDelta.y;
					}

					// The exponent is shrunk to 0.6 and raised. Its stored size is reduced only
					// after the y offset has used the full size.
					Right.Realtime.transform.localScale *= 0.6f;
					Right.Realtime.GetComponent<RectTransform>().anchoredPosition = new Vector2(Left.SizeDelta.x, 0.5f * Right.SizeDelta.y * 0.4f);
					Right.SizeDelta *= 0.6f;
					CumVector.x = Right.SizeDelta.x + Left.SizeDelta.x;

					// Finds the ")" that closes the exponent. The tokens are "^", "(", exponent,
					// ")", so the scan starts after "(" and stops at the first unmatched ")". The
					// cover after the power puts the cursor just past it.
					if (PartIdentifier != string.Empty)
					{
						List<string> SpecExpr = SelectExpression(PartIdentifier);

						int rr = 0;
						int index = IDofS;
						for (int i = IDofS + 2; i < SpecExpr.Count; i++)
						{
							if (SpecExpr[i] == "(")
							{
								rr++;
							}
							else if (SpecExpr[i] == ")")
							{
								rr--;
							}
							if (rr == -1)
							{
								index = i;
								break;
							}
						}


						GameObject LeftCover = Instantiate(UIObjects[33], DispPar.transform);
						LeftCover.GetComponent<RectTransform>().anchoredPosition = new Vector2(CumVector.x, 0);
						LeftCover.GetComponent<RectTransform>().sizeDelta = new Vector2(40, CumVector.y);
						LeftCover.GetComponent<Button>().onClick.AddListener(() =>
						{
							SetCursorPlace(LeftCover, Vector2.zero, index + 1, PartIdentifier);
						});
						LeftCover.SetActive(true);
						if (CursorIndex == index + 1 && CursorPlace == PartIdentifier)
						{
							AfterCompleteDisplayCursor = delegate ()
							{
								SetCursorPlace(LeftCover, Vector2.zero, index + 1, PartIdentifier);
							};
						}
					}
				}
				else if (ExpressionSymbol == "/")
				{
					// Division puts Left, the numerator, above the bar and Right, the denominator,
					// below it, centring the narrower one. With a 100×80 numerator and a 60×80
					// denominator, the width is 100, the denominator sits at x 30 and the
					// numerator at x 10. The height is 2*80+3 = 163, and the bar's 20 of margin
					// makes the width 120.
					SpecProps = "Division";

					if (Right.SizeDelta.x > Left.SizeDelta.x)
					{
						CumVector.x = Right.SizeDelta.x;
						Right.Realtime.GetComponent<RectTransform>().anchoredPosition = new Vector2(10, -Right.SizeDelta.y / 2);
						Left.Realtime.GetComponent<RectTransform>().anchoredPosition = new Vector2((CumVector.x - Left.SizeDelta.x) / 2 + 10, Left.SizeDelta.y / 2);
					}
					else
					{
						CumVector.x = Left.SizeDelta.x;
						Right.Realtime.GetComponent<RectTransform>().anchoredPosition = new Vector2((CumVector.x - Right.SizeDelta.x) / 2 + 10, -Right.SizeDelta.y / 2);
						Left.Realtime.GetComponent<RectTransform>().anchoredPosition = new Vector2(10, Left.SizeDelta.y / 2);
					}

					if (Left.SizeDelta.y > Right.SizeDelta.y)
					{
						CumVector.y = 2 * Left.SizeDelta.y + 3;
					}
					else
					{
						CumVector.y = 2 * Right.SizeDelta.y + 3;
					}

					GameObject Frac = Instantiate(UIObjects[14], DispPar.transform);
					if (PartIdentifier == string.Empty)
					{
						Frac.transform.GetChild(0).GetComponent<Image>().color = col;
					}
					Frac.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
					Frac.GetComponent<RectTransform>().sizeDelta = new Vector2(CumVector.x + 20, 3);
					Frac.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(CumVector.x, 3);
					CumVector.x += 20;

					// The bar's end boxes jump the cursor out of the whole fraction through
					// SetCursorPlaceFraction.
					if (PartIdentifier != string.Empty)
					{
						Frac.transform.Find("RightBox").GetComponent<RectTransform>().anchoredPosition = new Vector2(CumVector.x / 2, 0);
						Frac.transform.Find("LeftBox").GetComponent<RectTransform>().anchoredPosition = new Vector2(-CumVector.x / 2, 0);

						Frac.transform.Find("RightBox").GetComponent<Button>().onClick.AddListener(() =>
						{
							SetCursorPlaceFraction(Frac.transform.Find("RightBox").gameObject, Vector2.zero, IDofS, PartIdentifier, true);
						});
						Frac.transform.Find("LeftBox").GetComponent<Button>().onClick.AddListener(() =>
						{
							SetCursorPlaceFraction(Frac.transform.Find("LeftBox").gameObject, Vector2.zero, IDofS, PartIdentifier, false);
						});
					}
					Frac.SetActive(true);
				}
				else if (ExpressionSymbol == "-" || ExpressionSymbol == "+")
				{
					if (Left != null)
					{
						Left.Realtime.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
						Left.Properties += "AddMinus";
						CumVector.x = Left.SizeDelta.x;

						if (Right.SizeDelta.y > Left.SizeDelta.y)
						{
							CumVector.y = Right.SizeDelta.y;
						}
						else
						{
							CumVector.y = Left.SizeDelta.y;
						}

						if (ExpressionSymbol == "+")
						{
							GameObject Add = Instantiate(UIObjects[15], DispPar.transform);
							Add.GetComponent<RectTransform>().anchoredPosition = new Vector2(Left.SizeDelta.x, 0);
							CumVector.x += Add.GetComponent<RectTransform>().sizeDelta.x;
							if (PartIdentifier == string.Empty)
							{
								Add.transform.GetChild(0).GetComponent<Image>().color = col;
								Add.transform.GetChild(1).GetComponent<Image>().color = col;
							}
							Add.SetActive(true);
							if (PartIdentifier != string.Empty)
							{
								SetCover(new ElementF(new Vector2(Add.GetComponent<RectTransform>().sizeDelta.x, CumVector.y), "+", Add), IDofS, PartIdentifier);
							}
						}
						else
						{
							GameObject Min = Instantiate(UIObjects[19], DispPar.transform);
							Min.GetComponent<RectTransform>().anchoredPosition = new Vector2(Left.SizeDelta.x, 0);
							CumVector.x += Min.GetComponent<RectTransform>().sizeDelta.x;
							if (PartIdentifier == string.Empty)
							{
								Min.GetComponent<Image>().color = col;
							}
							Min.SetActive(true);
							if (PartIdentifier != string.Empty)
							{
								SetCover(new ElementF(new Vector2(Min.GetComponent<RectTransform>().sizeDelta.x, CumVector.y), "+", Min), IDofS, PartIdentifier);
							}
						}

						Right.Realtime.GetComponent<RectTransform>().anchoredPosition = new Vector2(CumVector.x, 0);
						CumVector.x += Right.SizeDelta.x;
						// Exactly one side being a vector sets code 3.
						if (Left.Properties.Contains("Vector") && !Right.Properties.Contains("Vector"))
						{
							AcceptableFormula = 3;
						}
						else if (Right.Properties.Contains("Vector") && !Left.Properties.Contains("Vector"))
						{
							AcceptableFormula = 3;
						}
					}
				}
				// Results other than division inherit the union of both operands' flags.
				if (SpecProps == string.Empty)
				{
					if (Left != null)
					{
						SpecProps = CombineProperties(Left.Properties, Right.Properties);
					}
					else
					{
						SpecProps = Right.Properties;
					}
				}

				elementStackCalculator.Push(new ElementF(CumVector, SpecProps, DispPar));
			}
		}
		// More or fewer than one item left means the tokens did not form one expression.
		if (elementStackCalculator.Count == 1)
		{
			ElementF Final = elementStackCalculator.Pop();

			DisplayedLinear = Final.Realtime;
			SizeDelta = Final.SizeDelta;
			// In a vector edit the final result must be a vector. Component displays also reach
			// this line, but DisplayExpression clears their flag afterwards.
			if (!Final.Properties.Contains("Vector") && EditingVar.IsVector)
			{
				AcceptableFormula = 2;
			}
		}
		else
		{
			DisplayedLinear = null;
			SizeDelta = Vector2.zero;
			Debug.Log("error in calculation");
		}
	}

	/// <summary>
	/// Inserts the typed number only when CheckBothCursor found neither a number nor another
	/// operand directly left of the cursor and no number directly right. Otherwise it explains why
	/// through IssueManager.
	/// </summary>
	public void NumberBoxSet()
	{
		if (IsLeftBy != 1 && IsLeftBy != 2)
		{
			if (IsRightBy != 1)
			{
				if (UIObjects[0].GetComponent<InputField>().text != string.Empty)
				{
					InsertStuff(UIObjects[0].GetComponent<InputField>().text);
				}
				else
				{
					IssueManager.Main.CreateIssue("A value must be choosen.", 2);
				}
			}
			else
			{
				IssueManager.Main.CreateIssue("To avoid confusion between extra digits or a number multiplication this cannot be done. Remove number from term to enter a new one.", 4);
			}
		}
		else
		{
			IssueManager.Main.CreateIssue("The number must come first.", 2);
		}
	}

	/// <summary>
	/// Draws one operand from its token, summing width left to right, with height taken from the
	/// main text. "?" gives a blank box; otherwise "@" switches to the vector template and flags
	/// "Vector". "a_b" shows b as a subscript, "[M]" adds a 16 px bar each side, "[N]"/"[P]" an
	/// arrow above, "[P]" also a 50-wide mark after the text, and "[x]"/"[y]" replace the
	/// subscript. FM true keeps template colours.
	/// </summary>
	public void CreateVariableDisplay(Color col, bool FM, Transform par, string s, out ElementF Out)
	{
		GameObject DispPar = Instantiate(UIObjects[11], par);

		string symbol = s;
		string Sub = string.Empty;

		float x = 0;
		float y = 0;

		string props = string.Empty;

		if (s.Contains("?"))
		{
			GameObject Blank = Instantiate(UIObjects[17], DispPar.transform);
			Blank.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			x = Blank.GetComponent<RectTransform>().sizeDelta.x;
			y = Blank.GetComponent<RectTransform>().sizeDelta.y;
			Blank.SetActive(true);
			props = "?";
		}
		else
		{
			GameObject TemplateVar = UIObjects[12];

			if (s.Contains("@"))
			{
				TemplateVar = UIObjects[36];
				props += "Vector";
			}
			if (s.Contains("_"))
			{
				// Only the parts before and after the first "_" are used.
				List<string> stuff = s.Split('_').ToList();
				symbol = stuff[0];
				Sub = stuff[1];
			}

			if (s.Contains("[M]"))
			{
				GameObject Line = Instantiate(UIObjects[39], DispPar.transform);
				Line.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
				if (!FM)
				{
					Line.transform.Find("Bar").GetComponent<Image>().color = col;
				}
				Line.SetActive(true);
				x += 16;
			}

			GameObject MainVar = Instantiate(TemplateVar, DispPar.transform);
			MainVar.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 0);
			MainVar.GetComponent<Text>().text = symbol.Replace("@", string.Empty).Replace("[N]", string.Empty).Replace("[P]", string.Empty).Replace("[x]", string.Empty).Replace("[y]", string.Empty).Replace("[M]", string.Empty);
			if (!FM)
			{
				MainVar.GetComponent<Text>().color = col;
			}
			MainVar.SetActive(true);
			// For "v[M]" the first bar is at 0, the text at 16 and the second bar at 16 plus the
			// text width, giving a total of the text width plus 32.
			x += LayoutUtility.GetPreferredWidth(MainVar.gameObject.GetComponent<RectTransform>()) * MainVar.transform.localScale.x;
			y = LayoutUtility.GetPreferredHeight(MainVar.gameObject.GetComponent<RectTransform>()) * MainVar.transform.localScale.y;

			if (s.Contains("[M]"))
			{
				GameObject Line = Instantiate(UIObjects[39], DispPar.transform);
				Line.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 0);
				if (!FM)
				{
					Line.transform.Find("Bar").GetComponent<Image>().color = col;
				}
				Line.SetActive(true);
				x += 16;
			}

			if (s.Contains("[P]") || s.Contains("[N]"))
			{
				GameObject Line = Instantiate(UIObjects[37], DispPar.transform);
				Line.GetComponent<RectTransform>().anchoredPosition = new Vector2(x / 2 , 54);
				if (!FM)
				{
					Line.transform.GetChild(0).GetComponent<Image>().color = col;
					Line.transform.GetChild(1).GetComponent<Image>().color = col;
				}
				Line.SetActive(true);
			}
			if (s.Contains("[P]"))
			{
				GameObject Dot = Instantiate(UIObjects[38], DispPar.transform);
				Dot.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, -27);
				if (!FM)
				{
					Dot.transform.GetChild(0).GetComponent<Image>().color = col;
					Dot.transform.GetChild(1).GetComponent<Image>().color = col;
				}
				Dot.SetActive(true);
				x += 50;
			}


			if (s.Contains("[x]"))
			{
				Sub = "x";
			}
			else if (s.Contains("[y]"))
			{
				Sub = "y";
			}

			if (Sub != string.Empty)
			{
				GameObject YAxis = Instantiate(UIObjects[12], DispPar.transform);
				YAxis.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 0);
				YAxis.GetComponent<Text>().text = Sub;
				if (!FM)
				{
					YAxis.GetComponent<Text>().color = col;
				}
				YAxis.SetActive(true);
				float ySize = LayoutUtility.GetPreferredHeight(YAxis.gameObject.GetComponent<RectTransform>());
				// The subscript is lowered by a quarter of its height and halved in size; only the
				// halved width is added.
				YAxis.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, -ySize * YAxis.transform.localScale.y / 4);
				YAxis.transform.localScale *= 0.5f;
				x += LayoutUtility.GetPreferredWidth(YAxis.gameObject.GetComponent<RectTransform>()) * YAxis.transform.localScale.x;
			}
		}

		Out = new ElementF(new Vector2(x, y), props, DispPar);
	}

	/// <summary>
	/// Classifies the token left of the cursor (i = 0, at CursorIndex - 1) and right of it (i = 1,
	/// at CursorIndex) into the codes described at IsLeftBy. A "*" neighbour is skipped and the
	/// operand beyond it is classified, since every "*" in these lists is one the editor
	/// regenerated. On the first pass a "?" neighbour is removed from the local copy and the pass
	/// repeats once. That step also moves the CursorIndex field to the removed blank's position.
	/// </summary>
	void CheckBothCursor(out int LeftBy, out int RightBy, out int SetCursorIndex, out List<string> WrittenExpression)
	{
		LeftBy = 0;
		RightBy = 0;
		SetCursorIndex = CursorIndex;
		WrittenExpression = new List<string>();
		WrittenExpression.AddRange(SelectExpression(CursorPlace));
		if (WrittenExpression.Count > 0)
		{
			bool Finished = false;
			int Pass = 0;
			bool Deleted = false;
			while (!Finished)
			{
				for (int i = 0; i < 2; i++)
				{
					int Done = 0;
					// The left side is checked only when the cursor is not at 0, and the right
					// side only when it is not at the end.
					if ((CursorIndex != 0 && i == 0) || (CursorIndex != WrittenExpression.Count && i == 1))
					{
						bool prospect = false;
						int ProspectIndex = CursorIndex;
						if (Array.IndexOf(ShuntingYardCalculator.Functions, WrittenExpression[CursorIndex - 1 + i]) < 0 && Array.IndexOf(ShuntingYardCalculator.Operators, WrittenExpression[CursorIndex - 1 + i]) < 0)
						{
							if (Pass == 0 && WrittenExpression[CursorIndex - 1 + i] == "?")
							{
								WrittenExpression.RemoveAt(CursorIndex - 1 + i);
								Deleted = true;
								CursorIndex = CursorIndex - 1 + i;
								break;
							}
							prospect = true;
						}
						else if (WrittenExpression[CursorIndex - 1 + i] == "*")
						{
							prospect = true;
							// With "*" skipped, the classified token is at CursorIndex - 2 on the
							// left or CursorIndex + 1 on the right.
							ProspectIndex = CursorIndex - 1 + 2 * i;
						}
						else if (Array.IndexOf(ShuntingYardCalculator.Functions, WrittenExpression[CursorIndex - 1 + i]) >= 0)
						{
							Done = 4;
						}
						if (prospect)
						{
							// A bracket that opens toward the cursor's side ("(" on the right, ")"
							// on the left) gives 3. Other non-bracket tokens give 1 if they parse
							// as a number, else 2.
							if (WrittenExpression[ProspectIndex - 1 + i] == "(" && i == 1 || WrittenExpression[ProspectIndex - 1 + i] == ")" && i == 0)
							{
								Done = 3;
							}
							else if (!(WrittenExpression[ProspectIndex - 1 + i] == "(") && !(WrittenExpression[ProspectIndex - 1 + i] == ")"))
							{
								if (float.TryParse(WrittenExpression[ProspectIndex - 1 + i], out _))
								{
									Done = 1;
								}
								else
								{
									Done = 2;
								}
							}
						}
					}
					else
					{
						Done = 0;
					}
					if (i == 0)
					{
						LeftBy = Done;
					}
					else
					{
						RightBy = Done;
					}
				}
				// Stops after the first pass unless a blank was removed, and then after the
				// second.
				if (!Deleted || (Deleted && Pass == 1))
				{
					Finished = true;
				}
				Pass++;
			}
		}
	}

	/// <summary>
	/// Inserts a symbol, number, operator, function, power, fraction or vector literal at the
	/// cursor. It works on a copy stripped of "?" and "*", with ProspectIndex lowered once for each
	/// stripped token before the cursor. It then regenerates the placeholders and writes the result
	/// back into the list CursorPlace names.
	/// </summary>
	public void InsertStuff(string Operation)
	{
		List<string> SelectedExpression = SelectExpression(CursorPlace);
		List<string> WrittenExpression = new List<string>();
		int ProspectIndex = CursorIndex;
		string prospectPlace = CursorPlace;
		int SetCursorIndex = -1;
		bool changedSpecial = false;

		// Placeholders are dropped here and rebuilt below, so the edit never has to track their
		// positions.
		for (int i = 0; i < SelectedExpression.Count; i++)
		{
			if (SelectedExpression[i] != "?" && SelectedExpression[i] != "*")
			{
				WrittenExpression.Add(SelectedExpression[i]);
			}
			else if (i < CursorIndex)
			{
				ProspectIndex--;
			}
		}

		// MostLeft becomes the last index of the operand right of the cursor. The scan follows
		// brackets and stops where depth returns to 0, or just before a "+", "-" or vector literal
		// at depth 0. Functions, powers and fractions wrap that operand; with the cursor at the
		// end it stays at CursorIndex.
		int pp = 0;
		int MostLeft = CursorIndex;
		for (int i = ProspectIndex; i < WrittenExpression.Count; i++)
		{
			if (WrittenExpression[i] == "(")
			{
				pp++;
			}
			else if (WrittenExpression[i] == ")" && i != ProspectIndex)
			{
				pp--;
			}
			if (WrittenExpression[i] == "-" || WrittenExpression[i] == "+" || WrittenExpression[i].Contains("@"))
			{
				if (pp == 0)
				{
					MostLeft = i - 1;
					break;
				}
			}
			if (pp == 0)
			{
				MostLeft = i;
				break;
			}
		}

		// Anything other than "^", "/" or a function is inserted as it is.
		if (Operation != "^" && Array.IndexOf(ShuntingYardCalculator.Functions, Operation) < 0 && Operation != "/")
		{ 
			if (!Operation.Contains("@"))
			{
				WrittenExpression.Insert(ProspectIndex, Operation);
				ProspectIndex++;
			}
			else
			{
				// Whole vectors are allowed only in a vector variable's main formula, and only
				// where the brackets from the cursor to the end balance, meaning outside any
				// group.
				if (!EditingVar.IsVector)
				{
					IssueManager.Main.CreateIssue("Only the magnitude or a component of a vector can be used in the formula of a scalar.", 3);
					return;
				}
				if (CursorPlace.Contains("V"))
				{
					IssueManager.Main.CreateIssue("The component of a vector must be a scalar.", 3);
					return;
				}

				int Depth = 0;
				for (int i = ProspectIndex; i < WrittenExpression.Count; i++)
				{
					if (WrittenExpression[i] == "(")
					{
						Depth++;
					}
					else if (WrittenExpression[i] == ")")
					{
						Depth--;
					}
				}
				if (Depth != 0)
				{
					IssueManager.Main.CreateIssue("Vector cannot be inside a fraction or function.", 3);
					return;
				}

				string AdoptOperation = Operation;

				// "@-1" creates a literal one above the highest numeric identity, starting at 100:
				// no components gives 100, and existing 100 and 104 give 105. Undo is saved before
				// the two "?" components are added, so undoing removes them too. The cursor then
				// moves to index 0 of the new top component.
				if (Operation == "@-1")
				{
					int HighestIdentity = 99;
					for (int i = 0; i < EditingVar.VectorComponents.Count; i++)
					{
						if (int.TryParse(EditingVar.VectorComponents[i].VectorIdentity, out int Identity))
						{
							if (HighestIdentity < Identity)
							{
								HighestIdentity = Identity;
							}
						}
					}
					SaveExpression();
					changedSpecial = true;
					EditingVar.VectorComponents.Add(new VectorVar((HighestIdentity + 1).ToString(), false, new List<string>() {"?"}, null, 0, 0, null));
					EditingVar.VectorComponents.Add(new VectorVar((HighestIdentity + 1).ToString(), true, new List<string>() { "?" }, null, 0, 0, null));
					AdoptOperation = "@" + (HighestIdentity + 1).ToString();
				}

				WrittenExpression.Insert(ProspectIndex, AdoptOperation);
				ProspectIndex++;

				if (Operation == "@-1")
				{
					SetCursorIndex = 0;
					prospectPlace = "V" + AdoptOperation.Replace("@", string.Empty);
				}
			}
		}
		else if (Array.IndexOf(ShuntingYardCalculator.Functions, Operation) >= 0)
		{
			// Function: "(", F, "(" go at the cursor and "))" after the operand to the right, so F
			// wraps it. The closers are inserted first because the openers would shift their
			// position. The cursor ends inside, after the three openers.
			if (MostLeft + 1 < WrittenExpression.Count)
			{
				WrittenExpression.Insert(MostLeft + 1, ")");
				WrittenExpression.Insert(MostLeft + 1, ")");
			}
			else
			{
				WrittenExpression.Add(")");
				WrittenExpression.Add(")");
			}
			WrittenExpression.Insert(ProspectIndex, "(");
			WrittenExpression.Insert(ProspectIndex, Operation);
			WrittenExpression.Insert(ProspectIndex, "(");

			ProspectIndex += 3;
		}
		else if (Operation == "^")
		{
			// Power: "^", "(" go at the cursor and ")" goes after the operand to its right, which
			// becomes the exponent. The cursor lands after "(".
			if (MostLeft + 1 < WrittenExpression.Count)
			{
				WrittenExpression.Insert(MostLeft + 1, ")");
			}
			else
			{
				WrittenExpression.Add(")");
			}
			WrittenExpression.Insert(ProspectIndex, "(");
			WrittenExpression.Insert(ProspectIndex, Operation);
			ProspectIndex += 2;
		}
		else if (Operation == "/")
		{
			// Fraction: ")", "/", "(" go at the cursor, "))" after the right operand, and "(("
			// where a left scan finds the left operand's start, giving ( ( num ) / ( den ) ). With
			// [a] and the cursor after a, the list becomes ( ( a ) / ( ) ) with the cursor still
			// after a. The pass below then turns the empty denominator into "?".
			if (MostLeft + 1 < WrittenExpression.Count)
			{
				WrittenExpression.Insert(MostLeft + 1, ")");
				WrittenExpression.Insert(MostLeft + 1, ")");
			}
			else
			{
				WrittenExpression.Add(")");
				WrittenExpression.Add(")");
			}
			WrittenExpression.Insert(ProspectIndex, "(");
			WrittenExpression.Insert(ProspectIndex, "/");
			WrittenExpression.Insert(ProspectIndex, ")");
			pp = 0;
			 MostLeft = ProspectIndex - 1;
			// The left scan stops after an unmatched "(", or at depth 0 after a "+", "-" or vector
			// literal. Otherwise it keeps the leftmost depth-0 token reached.
			for (int i = ProspectIndex - 1; i > -1; i--)
			{
				if (WrittenExpression[i] == ")")
				{
					pp++;
				}
				else if (WrittenExpression[i] == "(" && pp != 0)
				{
					pp--;
				}
				else if (WrittenExpression[i] == "(" && pp == 0)
				{
					MostLeft = i + 1;
					break;
				}
				if (WrittenExpression[i] == "-" || WrittenExpression[i] == "+" || WrittenExpression[i].Contains("@"))
				{
					if (pp == 0)
					{
						MostLeft = i + 1;
						break;
					}
				}
				if (pp == 0)
				{
					MostLeft = i;
				}
			}
			// With the cursor at 0 there is no left operand and MostLeft would be -1, so the "(("
			// goes at the start.
			if (MostLeft < 0)
			{
				MostLeft = 0;
			}
			WrittenExpression.Insert(MostLeft, "(");
			WrittenExpression.Insert(MostLeft, "(");
			ProspectIndex += 2;
		}

		// Regenerates placeholders. A "*" goes between an operand and a following operand or "(".
		// A "?" fills each missing operand: before a ")" that follows "(", "+" or "-"; before a
		// "^" or "+" with no operand; before a "-" following "+" or "-"; and after a trailing "+"
		// or "-". A leading "-" gets no blank. Each placeholder before the cursor moves
		// IndexCorrection by one, so [2, x] with the cursor at 2 becomes [2, *, x] with the cursor
		// at 3.
		List<string> MainList = new List<string>();

		bool IsNumber = false;
		int IndexCorrection = ProspectIndex;

		for (int i = 0; i < WrittenExpression.Count; i++)
		{
			if (Array.IndexOf(ShuntingYardCalculator.Functions, WrittenExpression[i]) < 0 && Array.IndexOf(ShuntingYardCalculator.Operators, WrittenExpression[i]) < 0 && WrittenExpression[i] != "(")
			{
				if (IsNumber && ! (WrittenExpression[i] == ")") )
				{
					MainList.Add("*");
					if (i < ProspectIndex)
					{
						IndexCorrection++;
					}
				}
				else if (WrittenExpression[i] == ")")
				{
					if (WrittenExpression[i - 1] == "(" || WrittenExpression[i - 1] == "-" || WrittenExpression[i - 1] == "+")
					{
						MainList.Add("?");
						if (i < ProspectIndex)
						{
							IndexCorrection++;
						}
					}
				}
				IsNumber = true;
			}
			else
			{
				if (IsNumber && WrittenExpression[i] == "(")
				{
					MainList.Add("*");
					if (i < ProspectIndex)
					{
						IndexCorrection++;
					}
				}
				else if ((WrittenExpression[i] == "^" || WrittenExpression[i] == "+") && !IsNumber || (WrittenExpression[i] == "-" && i - 1 >= 0 && (WrittenExpression[i - 1] == "-" || WrittenExpression[i - 1] == "+")))
				{
					MainList.Add("?");
					if (i < ProspectIndex)
					{
						IndexCorrection++;
					}
				}
				IsNumber = false;
			}
			MainList.Add(WrittenExpression[i]);
		}
		if (MainList.Count > 0)
		{
			if (MainList[MainList.Count - 1] == "+" || MainList[MainList.Count - 1] == "-")
			{
				MainList.Add("?");
			}
		}

		// Skipped when "@-1" already saved before adding components, so one edit leaves one
		// snapshot.
		if (!changedSpecial)
		{
			SaveExpression();
		}

		// The new-literal case forces the cursor to 0 in its component; otherwise the corrected
		// index is used.
		if (SetCursorIndex == -1)
		{
			CursorIndex = IndexCorrection;
		}
		else
		{
			CursorIndex = SetCursorIndex;
		}

		// The result replaces the list reference in the matching slot.
		if (CursorPlace == "Main")
		{
			EditingVar.Formula = MainList;
		}
		else
		{
			for (int i = 0; i < EditingVar.VectorComponents.Count; i++)
			{
				string VectorID = string.Empty;
				if (EditingVar.VectorComponents[i].Y)
				{
					VectorID = "YV" + EditingVar.VectorComponents[i].VectorIdentity;
				}
				else
				{
					VectorID = "V" + EditingVar.VectorComponents[i].VectorIdentity;
				}
				if (CursorPlace == VectorID)
				{
					EditingVar.VectorComponents[i].Formula = MainList;
					break;
				}
			}
		}
		// Set last, so that a new vector literal moves editing into its top component.
		CursorPlace = prospectPlace;

		DisplayExpression(Color.white, UIObjects[9].transform, EditingVar.Formula, EditingVar.VectorComponents, EditingVar.Symbol, true);
	}

	/// <summary>
	/// Deletes the token or structure just left of the cursor, working on the same stripped copy
	/// that InsertStuff uses. InputSpecial -1 uses the cursor. Any other value is a position in the
	/// stripped list, used by the recursive calls that first step the cursor into a group. Removing
	/// a vector literal also removes its two components, which InsertStuff added as a consecutive
	/// top and bottom pair.
	/// </summary>
	public void Backspace(int InputSpecial)
	{
		List<string> SelectedExpression = SelectExpression(CursorPlace);
		List<string> WrittenExpression = new List<string>();
		int ProspectIndex = CursorIndex;

		bool changedSpecial = false;
		for (int i = 0; i < SelectedExpression.Count; i++)
		{
			if (SelectedExpression[i] != "?" && SelectedExpression[i] != "*")
			{
				WrittenExpression.Add(SelectedExpression[i]);
			}
			else if (i < CursorIndex)
			{
				ProspectIndex--;
			}
		}

		// A list that is empty after stripping placeholders has nothing to delete.
		if (WrittenExpression.Count == 0)
		{
			IssueManager.Main.CreateIssue("There's nothing to delete.", 2);
			return;
		}

		if (InputSpecial != -1)
		{
			ProspectIndex = InputSpecial;
		}
		if (ProspectIndex != 0)
		{
			// A plain token. A vector literal's components are found by identity, with index 0 as
			// the default.
			if (WrittenExpression[ProspectIndex - 1] != "(" && WrittenExpression[ProspectIndex - 1] != ")")
			{
				if (WrittenExpression[ProspectIndex - 1].Contains("@") && float.TryParse(WrittenExpression[ProspectIndex - 1].Replace("@", string.Empty), out _))
				{
					//This means the removed part is a vector

					int Index = 0;

					for (int i = 0; i < EditingVar.VectorComponents.Count; i++)
					{
						if (EditingVar.VectorComponents[i].VectorIdentity == WrittenExpression[ProspectIndex - 1].Replace("@", string.Empty))
						{
							Index = i;
							break;
						}
					}
					SaveExpression();
					changedSpecial = true;
					EditingVar.VectorComponents.RemoveAt(Index);
					EditingVar.VectorComponents.RemoveAt(Index);
				}

				WrittenExpression.RemoveAt(ProspectIndex - 1);
				ProspectIndex--;
			}
			else if (WrittenExpression[ProspectIndex - 1] == ")")
			{
				// The token left of the cursor is ")", so the code scans back to its "(" and
				// classifies the group. 1 is a function (F at depth 1). 2 is a power ("^" before
				// the "("). 3 is a fraction ("/" at depth 1, its index in BracketIndices[0] and
				// the opening index in BracketIndices[1]). Plain brackets, 0, are left untouched.
				int GroupType = 0;
				int PP = 0;
				List<int> BracketIndices = new List<int>();

				//Find the function
				for (int i = ProspectIndex - 1; i > -1; i--)
				{
					if (WrittenExpression[i] == ")")
					{
						PP++;
					}
					else if (WrittenExpression[i] == "(")
					{
						PP--;
					}

					if (WrittenExpression[i] == "/" && PP == 1)
					{
						GroupType = 3;
						BracketIndices.Add(i);
					}
					else if (Array.IndexOf(ShuntingYardCalculator.Functions, WrittenExpression[i]) >= 0 && PP == 1)
					{
						GroupType = 1;
					}

					if (PP == 0)
					{
						BracketIndices.Add(i);
						if (i - 1 >= 0 && WrittenExpression[i - 1] == "^")
						{
							GroupType = 2;
						}
						break;
					}
				}
				// Function: drops the two closers and the "(", F, "(" openers, keeping the
				// argument. ( sin ( x ) ) with the cursor at 6 becomes x with the cursor at 1.
				if (GroupType == 1)
				{
					WrittenExpression.RemoveAt(ProspectIndex - 2);
					WrittenExpression.RemoveAt(ProspectIndex - 2);
					WrittenExpression.RemoveAt(BracketIndices[0]);
					WrittenExpression.RemoveAt(BracketIndices[0]);
					WrittenExpression.RemoveAt(BracketIndices[0]);

					ProspectIndex -= 5;
				}
				else
				{
					// Power: steps inside, before the exponent's ")", and deletes the exponent's
					// last token.
					if (GroupType == 2)
					{
						ProspectIndex--;
						Backspace(ProspectIndex);
						return;
					}
					else if (GroupType == 3)
					{
						// A fraction with an empty denominator loses all seven bracket and "/"
						// tokens, so ( ( a ) / ( ) ) with the cursor at 8 becomes a with the
						// cursor at 1. Otherwise the cursor steps inside and the denominator's
						// last token is deleted.
						if (WrittenExpression[BracketIndices[0] + 1] == "(" && WrittenExpression[BracketIndices[0] + 2] == ")")
						{
							WrittenExpression.RemoveAt(ProspectIndex - 2);
							WrittenExpression.RemoveAt(ProspectIndex - 2);
							WrittenExpression.RemoveAt(BracketIndices[0] - 1);
							WrittenExpression.RemoveAt(BracketIndices[0] - 1);
							WrittenExpression.RemoveAt(BracketIndices[0] - 1);
							WrittenExpression.RemoveAt(BracketIndices[1]);
							WrittenExpression.RemoveAt(BracketIndices[1]);

							ProspectIndex -= 7;
						}
						else
						{
							ProspectIndex -= 2;
							Backspace(ProspectIndex);
							return;
						}
					}
				}
			}
			else if (WrittenExpression[ProspectIndex - 1] == "(")
			{
				// The token left of the cursor is "(". ClosingIndex is its matching ")", and the
				// token before the "(" says which structure the cursor is at the start of.
				int PP = 0;
				int ClosingIndex = 0;
				for (int i = ProspectIndex; i < WrittenExpression.Count; i++)
				{
					if (WrittenExpression[i] == ")")
					{
						PP--;
					}
					else if (WrittenExpression[i] == "(")
					{
						PP++;
					}
					if (PP == -1)
					{
						ClosingIndex = i;
						break;
					}
				}

				// Function start: the closers are removed first because they lie right of the
				// openers, so removing them leaves the openers' indices valid.
				if (Array.IndexOf(ShuntingYardCalculator.Functions, WrittenExpression[ProspectIndex - 2]) >= 0)
				{
					//Function
					WrittenExpression.RemoveAt(ClosingIndex);
					WrittenExpression.RemoveAt(ClosingIndex);
					WrittenExpression.RemoveAt(ProspectIndex - 3);
					WrittenExpression.RemoveAt(ProspectIndex - 3);
					WrittenExpression.RemoveAt(ProspectIndex - 3);
					ProspectIndex -= 3;
				}
				else if (WrittenExpression[ProspectIndex - 2] == "^")
				{
					//Power
					WrittenExpression.RemoveAt(ClosingIndex);
					WrittenExpression.RemoveAt(ProspectIndex - 2);
					WrittenExpression.RemoveAt(ProspectIndex - 2);
					ProspectIndex -= 2;
				}
				else if (WrittenExpression[ProspectIndex - 2] == "/")
				{
					//Fraction
					PP = 0;
					// Denominator start: removes the "))", then the fraction's "((" found by a
					// backward scan, then ")", "/", "(". This leaves the numerator and denominator
					// side by side: ( ( a ) / ( b ) ) with the cursor at 6 becomes a * b, with the
					// cursor after a.
					WrittenExpression.RemoveAt(ClosingIndex);
					WrittenExpression.RemoveAt(ClosingIndex);
					for (int i = ProspectIndex - 3; i > -1; i--)
					{
						if (WrittenExpression[i] == ")")
						{
							PP++;
						}
						else if (WrittenExpression[i] == "(")
						{
							PP--;
						}

						if (PP == -1)
						{
							WrittenExpression.RemoveAt(i);
							WrittenExpression.RemoveAt(i);
							break;
						}
					}
					WrittenExpression.RemoveAt(ProspectIndex - 5);
					WrittenExpression.RemoveAt(ProspectIndex - 5);
					WrittenExpression.RemoveAt(ProspectIndex - 5);
					ProspectIndex -= 5;
				}
				else if (WrittenExpression[ProspectIndex - 2] == "(")
				{
					//Expression
					if (WrittenExpression[ProspectIndex] == ")")
					{
						// Empty numerator: removes the denominator's closing pair and the five
						// tokens "(", "(", ")", "/", "(", keeping only the denominator's content.
						// A non-empty numerator just moves the cursor before the "((".
						PP = 0;
						for (int i = ClosingIndex + 3; i < WrittenExpression.Count; i++)
						{
							if (WrittenExpression[i] == ")")
							{
								PP--;
							}
							else if (WrittenExpression[i] == "(")
							{
								PP++;
							}

							if (PP == -1)
							{
								WrittenExpression.RemoveAt(i);
								WrittenExpression.RemoveAt(i);
								break;
							}
						}
						for (int i = 0; i < 5; i++)
						{
							WrittenExpression.RemoveAt(ProspectIndex - 2);
						}
						ProspectIndex -= 2;
					}
					else
					{
						ProspectIndex -= 2;
					}
				}
			}
		}
		else
		{
			// Cursor at the very start: the first token is deleted, or a leading power, function
			// or fraction is unwrapped in the same way.
			if (WrittenExpression[0] != "(" && WrittenExpression[0] != ")" && WrittenExpression[0] != "^")
			{
				if (WrittenExpression[0].Contains("@") && float.TryParse(WrittenExpression[0].Replace("@", string.Empty), out _))
				{
					//This means the removed part is a vector

					int Index = 0;

					for (int i = 0; i < EditingVar.VectorComponents.Count; i++)
					{
						if (EditingVar.VectorComponents[i].VectorIdentity == WrittenExpression[0].Replace("@", string.Empty))
						{
							Index = i;
							break;
						}
					}
					SaveExpression();
					changedSpecial = true;
					EditingVar.VectorComponents.RemoveAt(Index);
					EditingVar.VectorComponents.RemoveAt(Index);
				}
				WrittenExpression.RemoveAt(0);
			}
			else
			{
				// ClosingIndices[0] is the first point back at depth 0, the ")" that closes the
				// opening group; a leading "^" is passed over.
				List<int> ClosingIndices = new List<int>();
				int PP = 0;
				for (int i = 0; i < WrittenExpression.Count; i++)
				{
					if (WrittenExpression[i] == "(")
					{
						PP++;
					}
					else if (WrittenExpression[i] == ")")
					{
						PP--;
					}
					if (PP == 0 && WrittenExpression[i] != "^")
					{
						ClosingIndices.Add(i);
						break;
					}
				}

				if (WrittenExpression[0] == "^")
				{
					WrittenExpression.RemoveAt(ClosingIndices[0]);
					WrittenExpression.RemoveAt(0);
					WrittenExpression.RemoveAt(0);
				}
				else if (WrittenExpression[0] == "(" && Array.IndexOf(ShuntingYardCalculator.Functions, WrittenExpression[1]) >= 0)
				{
					WrittenExpression.RemoveAt(ClosingIndices[0] - 1);
					WrittenExpression.RemoveAt(ClosingIndices[0] - 1);
					WrittenExpression.RemoveAt(0);
					WrittenExpression.RemoveAt(0);
					WrittenExpression.RemoveAt(0);
				}
				else if (WrittenExpression[0] == "(" && WrittenExpression[1] == "(")
				{
					// A fraction at the start: an empty numerator (")" at 2) removes the whole
					// wrapper except the denominator's content; otherwise the first numerator
					// token is removed.
					if (WrittenExpression[2] == ")")
					{
						WrittenExpression.RemoveAt(ClosingIndices[0] - 1);
						WrittenExpression.RemoveAt(ClosingIndices[0] - 1);
						for (int i = 0; i < 5; i++)
						{
							WrittenExpression.RemoveAt(0);
						}
					}
					else
					{
						WrittenExpression.RemoveAt(2);
					}
				}
			}
		}

		// The same placeholder pass as in InsertStuff.
		List<string> MainList = new List<string>();

		bool IsNumber = false;
		int IndexCorrection = ProspectIndex;
		for (int i = 0; i < WrittenExpression.Count; i++)
		{
			if (Array.IndexOf(ShuntingYardCalculator.Functions, WrittenExpression[i]) < 0 && Array.IndexOf(ShuntingYardCalculator.Operators, WrittenExpression[i]) < 0 && WrittenExpression[i] != "(")
			{
				if (IsNumber && !(WrittenExpression[i] == ")"))
				{
					MainList.Add("*");
					if (i < ProspectIndex)
					{
						IndexCorrection++;
					}
				}
				else if (WrittenExpression[i] == ")")
				{
					if (WrittenExpression[i - 1] == "(" || WrittenExpression[i - 1] == "-" || WrittenExpression[i - 1] == "+")
					{
						MainList.Add("?");
						if (i < ProspectIndex)
						{
							IndexCorrection++;
						}
					}
				}
				IsNumber = true;
			}
			else
			{
				if (IsNumber && WrittenExpression[i] == "(")
				{
					MainList.Add("*");
					if (i < ProspectIndex)
					{
						IndexCorrection++;
					}
				}
				else if ((WrittenExpression[i] == "^" || WrittenExpression[i] == "+") && !IsNumber || ( WrittenExpression[i] == "-" && i - 1 >= 0 && (WrittenExpression[i - 1] == "-" || WrittenExpression[i - 1] == "+")))
				{
					MainList.Add("?");
					if (i < ProspectIndex)
					{
						IndexCorrection++;
					}
				}
				IsNumber = false;
			}
			MainList.Add(WrittenExpression[i]);
		}
		if (MainList.Count > 0)
		{
			if (MainList[MainList.Count - 1] == "+" || MainList[MainList.Count - 1] == "-")
			{
				MainList.Add("?");
			}
		}

		if (!changedSpecial)
		{
			SaveExpression();
		}
		CursorIndex = IndexCorrection;

		if (CursorPlace == "Main")
		{
			EditingVar.Formula = MainList;
		}
		else
		{
			// A component is never left empty and falls back to one blank, while Main may become
			// empty.
			if (MainList.Count == 0)
			{
				MainList.Add("?");
			}
			for (int i = 0; i < EditingVar.VectorComponents.Count; i++)
			{
				string VectorID = string.Empty;
				if (EditingVar.VectorComponents[i].Y)
				{
					VectorID = "YV" + EditingVar.VectorComponents[i].VectorIdentity;
				}
				else
				{
					VectorID = "V" + EditingVar.VectorComponents[i].VectorIdentity;
				}
				if (CursorPlace == VectorID)
				{
					EditingVar.VectorComponents[i].Formula = MainList;
					break;
				}
			}
		}

		DisplayExpression(Color.white, UIObjects[9].transform, EditingVar.Formula, EditingVar.VectorComponents, EditingVar.Symbol, true);
	}

	/// <summary>
	/// Opens the new-variable panel behind a half transition; this is refused while the simulation
	/// runs. EditingVar is replaced right away, outside the transition callback, so the panel
	/// starts from a default variable.
	/// </summary>
	public void InitiateCreateVar()
	{
		if (ObjectManager.Main.Simulating)
		{
			IssueManager.Main.CreateIssue("You cannot create a variable while the simulation is running.", 3);
			return;
		}
		TransitionManager.TM.DoHalfTransition(0.5f, delegate ()
		{
			SetupFormulaCreateVar();

			UIObjects[21].transform.localScale = Vector2.zero;
			UIObjects[21].SetActive(true);

			UIObjects[21].transform.DOScale(1, 0.2f);
		});
		EditingVar = new Variable();
	}
	/// <summary>
	/// Checks the panel: the name must be non-blank, not a function name and not a number. A
	/// scalar's subscript is joined as name_subscript before the duplicate check. A formula
	/// variable goes on to ProgressToFormulaMaker after the panel shrinks. A slider variable is
	/// added at once as a constant starting halfway, so min 0 and max 10 give 5.
	/// </summary>
	public void AcceptOrCancelVar(bool Accept)
	{
		if (Accept)
		{
			string VarName = UIObjects[22].GetComponent<InputField>().text;
			if (VarName.Replace(" ", string.Empty) == string.Empty)
			{
				IssueManager.Main.CreateIssue("The variable must have a name.", 2);
				return;
			}
			if (Array.IndexOf(ShuntingYardCalculator.Functions, VarName) >= 0)
			{
				IssueManager.Main.CreateIssue("There is a function with this name.", 3);
				return;
			}
			else if (float.TryParse(VarName, out _))
			{
				IssueManager.Main.CreateIssue("The variable name must contain letters.", 3);
				return;
			}

			// A vector never gets a subscript; choosing vector clears and locks that field, and
			// this check skips it as well.
			if (UIObjects[27].GetComponent<InputField>().text.Replace(" ", string.Empty) != string.Empty && !EditingVar.IsVector)
			{
				VarName = VarName + "_" + UIObjects[27].GetComponent<InputField>().text;
			}
			for (int i = 0; i < ObjectManager.Main.Variables.Count; i++)
			{
				if (ObjectManager.Main.Variables[i].Symbol == VarName)
				{
					IssueManager.Main.CreateIssue("There is already a variable with this name.", 5);
					return;
				}
			}

			// Slider variables need both bounds filled before they are stored.
			if (EditingVar.Slider)
			{
				if (UIObjects[21].transform.GetChild(7).GetComponent<InputField>().text == string.Empty)
				{
					IssueManager.Main.CreateIssue("The minimum value has not been set.", 3);
					return;
				}
				else if (UIObjects[21].transform.GetChild(8).GetComponent<InputField>().text == string.Empty)
				{
					IssueManager.Main.CreateIssue("The maximum value has not been set.", 3);
					return;
				}
			}

			if (!EditingVar.Slider)
			{
				UIObjects[21].transform.DOScale(0, 0.2f).OnComplete(delegate ()
				{
					ProgressToFormulaMaker(VarName);
				});
			}
			else
			{
				float Lower = float.Parse(UIObjects[21].transform.GetChild(7).GetComponent<InputField>().text);
				float Higher = float.Parse(UIObjects[21].transform.GetChild(8).GetComponent<InputField>().text);
				ObjectManager.Main.Variables.Add(new Variable(VarName, Variable.VariableType.Constant, Lower + ((Higher - Lower) / 2), Lower, Higher, Vector2.zero, true, false, false, string.Empty));
				ObjectManager.Main.SetupVariables();

				UIObjects[21].transform.DOScale(0, 0.2f).OnComplete(delegate ()
				{
					CancelVariableMake();
				});
			}
		}
		else
		{
			UIObjects[21].transform.DOScale(0, 0.2f).OnComplete(delegate ()
			{
				CancelVariableMake();
			});
		}
	}

	/// <summary>
	/// Resets the panel controls for the next use, shows the formula editor UIObjects[28] and loads
	/// EditingVar into it. SetupFormulaDisplay keeps only Symbol, Formula, components and IsVector.
	/// </summary>
	void ProgressToFormulaMaker(string VarName)
	{
		//This function sets up the variable formula maker.
		UIObjects[22].GetComponent<InputField>().text = string.Empty;
		UIObjects[27].GetComponent<InputField>().text = string.Empty;
		UIObjects[27].GetComponent<InputField>().interactable = true;

		if (EditingVar.IsVector)
		{
			UIObjects[24].GetComponent<Image>().color = Color.white;
			UIObjects[23].GetComponent<Image>().color = new Color(0, 1, 1, 1);
		}

		UIObjects[21].transform.GetChild(6).GetComponent<Image>().color = Color.white;

		UIObjects[21].transform.GetChild(7).GetComponent<InputField>().interactable = false;
		UIObjects[21].transform.GetChild(7).GetComponent<InputField>().text = string.Empty;

		UIObjects[21].transform.GetChild(8).GetComponent<InputField>().interactable = false;
		UIObjects[21].transform.GetChild(8).GetComponent<InputField>().text = string.Empty;

		UIObjects[28].SetActive(true);

		UIObjects[21].SetActive(false);
		UIObjects[24].GetComponent<Button>().interactable = true;
		UIObjects[24].GetComponent<Image>().color = Color.white;

		EditingVar.Symbol = VarName;
		
		SetupFormulaDisplay(EditingVar);

		TransitionManager.TM.DoHalfTransition(0.5f, null);
	}

	/// <summary>
	/// Starts an editing session: clears history, copies the variable into a new EditingVar,
	/// rebuilds the symbol buttons and discards the old symbol prefix so DisplayExpression builds
	/// it again. The starting state is pushed as the first snapshot. The cursor is then set after
	/// the equals sign at -W / 2 + W / 10 plus the symbol and equals widths, which is -400 plus
	/// those widths for W = 1000.
	/// </summary>
	public void SetupFormulaDisplay(Variable variable)
	{
		Undos.Clear();
		Redos.Clear();

		EditingVar = new Variable();
		EditingVar.Formula = new List<string>();
		EditingVar.Symbol = variable.Symbol;
		EditingVar.Formula.AddRange(variable.Formula);
		// The serial round trip with DeepClone yields new VectorVar objects whose Realtime is
		// null.
		EditingVar.VectorComponents = SerialToVectorVar(VectorVarToSerial(variable.VectorComponents).DeepClone());
		EditingVar.IsVector = variable.IsVector;
		Database.Singleton.UIObjects[10].SetActive(true);

		SetupVariableButtons();

		if (SetAssigner != null)
		{
			if (SetAssigner.Realtime != null)
			{
				Destroy(SetAssigner.Realtime);
			}
			SetAssigner = null;
		}

		if (! SetEqualsCover)
		{
			SetCover(new ElementF(UIObjects[29].GetComponent<RectTransform>().sizeDelta, "=", UIObjects[29]), 0, "Main");
			SetEqualsCover = true;
		}

		CursorPlace = "Main";
		CursorIndex = 0;

		SaveExpression();

		if (!EditingVar.IsVector)
		{
			DisplayExpression(Color.white, UIObjects[9].transform, EditingVar.Formula, EditingVar.VectorComponents, EditingVar.Symbol, true);
		}
		else
		{
			// Vector symbols are passed with "@" so CreateVariableDisplay uses the vector
			// template.
			DisplayExpression(Color.white, UIObjects[9].transform, EditingVar.Formula, EditingVar.VectorComponents, "@" + EditingVar.Symbol, true);
		}

		UIObjects[32].GetComponent<RectTransform>().anchoredPosition = new Vector2(-CanvasSize.x / 2 + CanvasSize.x / 10f + SetAssigner.SizeDelta.x + UIObjects[29].GetComponent<RectTransform>().sizeDelta.x, 0);

		UIObjects[40].GetComponent<RectTransform>().anchoredPosition = new Vector2(CanvasSize.x / 2 + 262.5f, 0);
	}

	/// <summary>
	/// Leaves the editor behind a quick transition without writing to ObjectManager.
	/// </summary>
	public void CancelFormula()
	{
		TransitionManager.TM.DoQuickTransition(0.4f, delegate ()
		{
			ClearFormulaMaker();
			UIObjects[28].SetActive(false);
		});
	}
	/// <summary>
	/// Closes any open tab instantly, without a tween, moves the panel and formula back to y 0, and
	/// empties the number input.
	/// </summary>
	void ClearFormulaMaker()
	{
		if (CurrentTab != 0)
		{
			UIObjects[CurrentTab + 1].GetComponent<Image>().color = new Color32(33, 33, 33, 255);
		}
		UIObjects[6].GetComponent<RectTransform>().anchoredPosition = new Vector2(UIObjects[6].GetComponent<RectTransform>().anchoredPosition.x, 0);
		UIObjects[41].GetComponent<RectTransform>().anchoredPosition = new Vector2(UIObjects[41].GetComponent<RectTransform>().anchoredPosition.x, 0);
		CurrentTab = 0;
		UIObjects[0].GetComponent<InputField>().text = string.Empty;
		SetNumberBlock();
	}

	/// <summary>
	/// Refuses a vector formula flagged by the most recent display, then scans every token of the
	/// main and component formulas, and any "?" aborts. Each non-numeric operand goes into
	/// DirectlyFrom as written and its bare name into DerivedFrom. A known variable's own
	/// DerivedFrom is appended to Check, so the loop, which rereads Check.Count, also collects
	/// indirect dependencies. The variable with the same symbol is updated, or a new formula
	/// variable is added.
	/// </summary>
	public void AcceptFormula()
	{
		if (EditingVar.IsVector)
		{
			if (AcceptableFormula == 1)
			{
				IssueManager.Main.CreateIssue("A vector is being multiplied by another vector which is unsupported in this system.", 3);
				return;
			}
			else if (AcceptableFormula == 2)
			{
				IssueManager.Main.CreateIssue("This formula consists of only scalars while the variable " + EditingVar.Symbol + " is a vector.", 3);
				return;
			}
			else if (AcceptableFormula == 3)
			{
				IssueManager.Main.CreateIssue("A scalar cannot be directly added to a vector.", 3);
				return;
			}
			else if (AcceptableFormula == 4)
			{
				IssueManager.Main.CreateIssue("Vectors cannot have powers.", 2);
				return;
			}
		}

		List<string> DerivedFrom = new List<string>();
		List<string> DirectlyFrom = new List<string>();
		List<string> Check = new List<string>();
		Check.AddRange(EditingVar.Formula);
		for (int i = 0; i < EditingVar.VectorComponents.Count; i++)
		{
			Check.AddRange(EditingVar.VectorComponents[i].Formula);
			EditingVar.VectorComponents[i].FormulaQueue = ShuntingYardCalculator.GetStandardRPN(EditingVar.VectorComponents[i].Formula.ToArray());
		}

		// Tokens below BreakPop belong to this variable; appended ones count only as derived. For
		// c = a + b with a derived from x, DirectlyFrom is [a, b] and DerivedFrom is [a, b, x].
		int BreakPop = Check.Count;
		for (int i = 0; i < Check.Count; i++)
		{
			if (Check[i] == "?")
			{
				IssueManager.Main.CreateIssue("All blanks must be filled.", 2);
				return;
			}
			else if (Array.IndexOf(ShuntingYardCalculator.Functions, Check[i]) < 0 && Array.IndexOf(ShuntingYardCalculator.Operators, Check[i]) < 0 && Check[i] != "(" && Check[i] != ")")
			{
				// Numbers and vector literals such as "@100" parse as numbers and are not
				// dependencies.
				if (! float.TryParse(Check[i].Replace("@", string.Empty), out _))
				{
					if (i < BreakPop)
					{
						if (!DirectlyFrom.Contains(Check[i]))
						{
							DirectlyFrom.Add(Check[i]);
						}
					}
					// DerivedFrom uses bare names, so "v[x]" and "@v" both count as v.
					string TextToAssess = Check[i].Replace("@", string.Empty).Replace("[N]", string.Empty).Replace("[P]", string.Empty).Replace("[x]", string.Empty).Replace("[y]", string.Empty).Replace("[M]", string.Empty);
					if (!DerivedFrom.Contains(TextToAssess))
					{
						DerivedFrom.Add(TextToAssess);
						if (ObjectManager.Main.Variables.Any(x => x.Symbol == TextToAssess))
						{
							Check.AddRange(ObjectManager.Main.Variables.Find(x => x.Symbol == TextToAssess).DerivedFrom);
						}
					}
				}
			}
		}
		// The main formula's standard RPN is kept for evaluation alongside the token list.
		EditingVar.FormulaQueue = ShuntingYardCalculator.GetStandardRPN(EditingVar.Formula.ToArray());

		bool FoundAnotherVariable = false;
		// A matching variable keeps its Formula list object, refilled with AddRange; the other
		// fields are assigned the new values.
		for (int i = 0; i < ObjectManager.Main.Variables.Count; i++)
		{
			if (ObjectManager.Main.Variables[i].Symbol == EditingVar.Symbol)
			{
				ObjectManager.Main.Variables[i].Formula.Clear();
				ObjectManager.Main.Variables[i].Formula.AddRange(EditingVar.Formula);
				ObjectManager.Main.Variables[i].VectorComponents = SerialToVectorVar(VectorVarToSerial(EditingVar.VectorComponents).DeepClone());
				ObjectManager.Main.Variables[i].DerivedFrom = DerivedFrom;
				ObjectManager.Main.Variables[i].DirectlyFrom = DirectlyFrom;
				ObjectManager.Main.Variables[i].FormulaQueue = EditingVar.FormulaQueue.DeepClone();

				FoundAnotherVariable = true;
			}
		}
		if (!FoundAnotherVariable)
		{
			Variable Variab = new Variable();
			Variab.Formula = new List<string>();
			Variab.Formula.AddRange(EditingVar.Formula);
			Variab.VectorComponents = SerialToVectorVar(VectorVarToSerial(EditingVar.VectorComponents).DeepClone());
			Variab.IsVector = EditingVar.IsVector;
			Variab.Symbol = EditingVar.Symbol;
			Variab.DerivedFrom = DerivedFrom;
			Variab.DirectlyFrom = DirectlyFrom;
			Variab.FormulaQueue = EditingVar.FormulaQueue.DeepClone();
			Variab.IsFormula = true;
			ObjectManager.Main.Variables.Add(Variab);
		}
		
		// Variables are rebuilt inside the transition callback, after the editor is cleared and
		// its formula object destroyed.
		TransitionManager.TM.DoQuickTransition(0.4f, delegate ()
		{
			ClearFormulaMaker();
			Destroy(GG);
			UIObjects[28].SetActive(false);
			ObjectManager.Main.SetupVariables();
		});
	}

	/// <summary>
	/// Returns the panel to scalar with no slider and empty fields, then hides it.
	/// </summary>
	void CancelVariableMake()
	{
		UIObjects[22].GetComponent<InputField>().text = string.Empty;
		UIObjects[27].GetComponent<InputField>().text = string.Empty;
		if (EditingVar.IsVector)
		{
			UIObjects[24].GetComponent<Image>().color = Color.white;
			UIObjects[23].GetComponent<Image>().color = new Color(0, 1, 1, 1);
			EditingVar.IsVector = false;
		}

		UIObjects[21].transform.GetChild(6).GetComponent<Image>().color = Color.white;

		UIObjects[21].transform.GetChild(7).GetComponent<InputField>().interactable = false;
		UIObjects[21].transform.GetChild(7).GetComponent<InputField>().text = string.Empty;

		UIObjects[21].transform.GetChild(8).GetComponent<InputField>().interactable = false;
		UIObjects[21].transform.GetChild(8).GetComponent<InputField>().text = string.Empty;
		UIObjects[24].GetComponent<Button>().interactable = true;
		UIObjects[24].GetComponent<Image>().color = Color.white;

		EditingVar.Slider = false;

		UIObjects[21].SetActive(false);

		TransitionManager.TM.DoHalfTransition(0.5f, null);
	}

	/// <summary>
	/// Keeps min no greater than max after one field is edited. Editing max below min pulls min
	/// down to it, and editing min above max pushes max up; with min 5, typing max 3 sets min to 3.
	/// </summary>
	public void SetSliderMinMax(bool Max)
	{
		if (EditingVar.Slider)
		{
			if (Max && UIObjects[21].transform.GetChild(7).GetComponent<InputField>().text != string.Empty && UIObjects[21].transform.GetChild(8).GetComponent<InputField>().text != string.Empty)
			{
				float Lower = float.Parse(UIObjects[21].transform.GetChild(7).GetComponent<InputField>().text);
				float Higher = float.Parse(UIObjects[21].transform.GetChild(8).GetComponent<InputField>().text);
				if (Higher < Lower)
				{
					UIObjects[21].transform.GetChild(7).GetComponent<InputField>().text = Higher.ToString();
				}
			}
			else if (!Max && UIObjects[21].transform.GetChild(8).GetComponent<InputField>().text != string.Empty && UIObjects[21].transform.GetChild(7).GetComponent<InputField>().text != string.Empty)
			{
				float Lower = float.Parse(UIObjects[21].transform.GetChild(7).GetComponent<InputField>().text);
				float Higher = float.Parse(UIObjects[21].transform.GetChild(8).GetComponent<InputField>().text);
				if (Higher < Lower)
				{
					UIObjects[21].transform.GetChild(8).GetComponent<InputField>().text = Lower.ToString();
				}
			}
		}
	}
	/// <summary>
	/// Lays out the panel once. Padding is 0.08 of the panel height, and four rows share the rest
	/// with five paddings, so a 500-high panel gets padding 40 and rows 75. The rows hold the name
	/// (70%) and subscript (30%); scalar and vector halves; the GetChild(6) toggle (25%) with min
	/// and max (37.5% each); and UIObjects[25]/[26] at 70%/30%. Widths are measured after the
	/// paddings between items.
	/// </summary>
	public void SetupFormulaCreateVar()
	{
		if (CreateVarSet)
		{
			return;
		}
		Vector2 PanelSize = new Vector2(UIObjects[21].GetComponent<RectTransform>().rect.width, UIObjects[21].GetComponent<RectTransform>().rect.height);

		//Set Variable Symbol_____________________________________________________
		float Padding = PanelSize.y * 0.4f / 5;
		float VecSetHeight = (PanelSize.y - Padding * 5) / 4;
		UIObjects[22].GetComponent<RectTransform>().sizeDelta = new Vector2((PanelSize.x - 3f * Padding) * 0.7f, VecSetHeight);
		UIObjects[22].GetComponent<RectTransform>().anchoredPosition = new Vector2(Padding, -Padding);

		// Text children get 90% of the field width divided by their own scale, so their scaled
		// width stays inside the field.
		UIObjects[22].transform.Find("text").GetComponent<RectTransform>().sizeDelta = new Vector2((PanelSize.x - 3f * Padding) * 0.7f * 0.9f / UIObjects[22].transform.Find("text").localScale.x, UIObjects[22].transform.Find("text").GetComponent<RectTransform>().sizeDelta.y);
		UIObjects[22].transform.Find("ghost text").GetComponent<RectTransform>().sizeDelta = new Vector2((PanelSize.x - 3f * Padding) * 0.7f * 0.9f / UIObjects[22].transform.Find("ghost text").localScale.x, UIObjects[22].transform.Find("ghost text").GetComponent<RectTransform>().sizeDelta.y);


		UIObjects[27].GetComponent<RectTransform>().sizeDelta = new Vector2((PanelSize.x - 3f * Padding) * 0.3f, VecSetHeight);
		UIObjects[27].GetComponent<RectTransform>().anchoredPosition = new Vector2(2f * Padding + (PanelSize.x - 3f * Padding) * 0.7f, -Padding);

		UIObjects[27].transform.Find("text").GetComponent<RectTransform>().sizeDelta = new Vector2((PanelSize.x - 3f * Padding) * 0.3f * 0.9f / UIObjects[27].transform.Find("text").localScale.x, UIObjects[27].transform.Find("text").GetComponent<RectTransform>().sizeDelta.y);
		UIObjects[27].transform.Find("ghost text").GetComponent<RectTransform>().sizeDelta = new Vector2((PanelSize.x - 3f * Padding) * 0.3f * 0.9f / UIObjects[27].transform.Find("ghost text").localScale.x, UIObjects[27].transform.Find("ghost text").GetComponent<RectTransform>().sizeDelta.y);


		//Variable or Vector_____________________________________________________
		UIObjects[23].GetComponent<RectTransform>().sizeDelta = new Vector2((PanelSize.x - 3f * Padding) / 2, VecSetHeight);
		UIObjects[23].GetComponent<RectTransform>().anchoredPosition = new Vector2(Padding , -(2f * Padding + VecSetHeight));

		UIObjects[24].GetComponent<RectTransform>().sizeDelta = new Vector2((PanelSize.x - 3f * Padding) / 2, VecSetHeight);
		UIObjects[24].GetComponent<RectTransform>().anchoredPosition = new Vector2(2f * Padding + (PanelSize.x - 3f * Padding) / 2, -(2f * Padding + VecSetHeight));

		//Slider_____________________________________________________________________
		UIObjects[25].GetComponent<RectTransform>().sizeDelta = new Vector2((PanelSize.x - 3f * Padding) * 0.7f, VecSetHeight);
		UIObjects[25].GetComponent<RectTransform>().anchoredPosition = new Vector2(Padding, -(Padding * 4f + 3f * VecSetHeight));

		UIObjects[26].GetComponent<RectTransform>().sizeDelta = new Vector2((PanelSize.x - 3f * Padding) * 0.3f, VecSetHeight);
		UIObjects[26].GetComponent<RectTransform>().anchoredPosition = new Vector2(2f * Padding + (PanelSize.x - 3f * Padding) * 0.7f, -(Padding * 4f + 3f * VecSetHeight));

		UIObjects[21].transform.GetChild(6).GetComponent<RectTransform>().sizeDelta = new Vector2((PanelSize.x - 4f * Padding) * 0.25f, VecSetHeight);
		UIObjects[21].transform.GetChild(6).GetComponent<RectTransform>().anchoredPosition = new Vector2(Padding, -(3f * Padding + 2f * VecSetHeight));

		UIObjects[21].transform.GetChild(7).GetComponent<RectTransform>().sizeDelta = new Vector2((PanelSize.x - 4f * Padding) * 0.375f, VecSetHeight);
		UIObjects[21].transform.GetChild(7).GetComponent<RectTransform>().anchoredPosition = new Vector2(2f * Padding + (PanelSize.x - 4f * Padding) * 0.25f, -(3f * Padding + 2f * VecSetHeight));

		UIObjects[21].transform.GetChild(8).GetComponent<RectTransform>().sizeDelta = new Vector2((PanelSize.x - 4f * Padding) * 0.375f, VecSetHeight);
		UIObjects[21].transform.GetChild(8).GetComponent<RectTransform>().anchoredPosition = new Vector2(3f * Padding + (PanelSize.x - 4f * Padding) * 0.25f + (PanelSize.x - 4f * Padding) * 0.375f, -(3f * Padding + 2f * VecSetHeight));

		CreateVarSet = true;
	}
	/// <summary>
	/// Acts only on an actual change. Choosing vector empties and locks the subscript field, since
	/// AcceptOrCancelVar appends subscripts to scalars only.
	/// </summary>
	public void CreateVarSetVector(bool Vector)
	{
		if (Vector != EditingVar.IsVector)
		{
			if (Vector)
			{
				UIObjects[23].GetComponent<Image>().DOColor(Color.white, 0.3f);
				UIObjects[24].GetComponent<Image>().DOColor(new Color(0, 1, 1, 1), 0.3f);
				EditingVar.IsVector = true;
				UIObjects[27].GetComponent<InputField>().text = string.Empty;
				UIObjects[27].GetComponent<InputField>().interactable = false;
			}
			else
			{
				UIObjects[24].GetComponent<Image>().DOColor(Color.white, 0.3f);
				UIObjects[23].GetComponent<Image>().DOColor(new Color(0, 1, 1, 1), 0.3f);
				EditingVar.IsVector = false;
				UIObjects[27].GetComponent<InputField>().interactable = true;
			}
		}
	}
	/// <summary>
	/// Toggles the slider option. Turning it on enables min and max, forces scalar and greys out
	/// the vector button. Turning it off clears both fields and re-enables that button.
	/// </summary>
	public void SetScalarSlider()
	{
		if (EditingVar.Slider)
		{
			UIObjects[21].transform.GetChild(6).GetComponent<Image>().DOColor(Color.white, 0.3f);
			EditingVar.Slider = false;

			UIObjects[21].transform.GetChild(7).GetComponent<InputField>().interactable = false;
			UIObjects[21].transform.GetChild(7).GetComponent<InputField>().text = string.Empty;

			UIObjects[21].transform.GetChild(8).GetComponent<InputField>().interactable = false;
			UIObjects[21].transform.GetChild(8).GetComponent<InputField>().text = string.Empty;
			UIObjects[24].GetComponent<Button>().interactable = true;
			UIObjects[24].GetComponent<Image>().DOColor(Color.white, 0.3f);
		}
		else
		{
			UIObjects[21].transform.GetChild(6).GetComponent<Image>().DOColor(new Color(0, 1, 1, 1), 0.3f);
			EditingVar.Slider = true;
			UIObjects[21].transform.GetChild(7).GetComponent<InputField>().interactable = true;
			UIObjects[21].transform.GetChild(8).GetComponent<InputField>().interactable = true;

			UIObjects[24].GetComponent<Button>().interactable = false;
			UIObjects[24].GetComponent<Image>().DOColor(new Color32(118, 118, 118, 255), 0.3f);

			if (EditingVar.IsVector)
			{
				EditingVar.IsVector = false;
				UIObjects[23].GetComponent<Image>().DOColor(new Color(0, 1, 1, 1), 0.3f);
				UIObjects[27].GetComponent<InputField>().interactable = true;
			}
		}
	}

	/// <summary>
	/// Returns each ElementProperties flag found in either string, once each and in list order;
	/// "AddMinus" and "VectorAddMinus" give "AddMinusVector". Other properties, such as "Bracket"
	/// or "?", are dropped.
	/// </summary>
	public string CombineProperties(string P1, string P2)
	{
		string Both = P1 + " " + P2;
		string Combined = string.Empty;

		for (int i = 0; i < ElementProperties.Count; i++)
		{
			if (Both.Contains(ElementProperties[i]))
			{
				Combined += ElementProperties[i];
			}
		}

		return Combined;
	}

	/// <summary>
	/// Wraps an argument that is already built. "Neg" puts a minus sign before it with a "+"-type
	/// cover. "Sqrt" draws a radical stretched to the argument's height and adds 20 to the height.
	/// Any other function writes its name followed by CreateBrackets, and "Bracket" gives the
	/// brackets alone. The result carries no properties, so a sum inside no longer counts as
	/// AddMinus outside.
	/// </summary>
	public void CreateFunction(Color col, Transform par, string s, int IndexofS, string PartIdentifier, ElementF val, out ElementF Outp)
	{
		GameObject DispPar = Instantiate(UIObjects[11], par);
		float x = 0;
		float y = val.SizeDelta.y;

		if (s == "Neg" || s == "Sqrt")
		{
			if (s == "Neg")
			{
				GameObject Neg = Instantiate(UIObjects[16], DispPar.transform);
				Neg.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
				if (PartIdentifier == string.Empty)
				{
					Neg.GetComponent<Image>().color = col;
				}
				Neg.SetActive(true);

				val.Realtime.transform.SetParent(DispPar.transform);
				x += Neg.GetComponent<RectTransform>().sizeDelta.x;
				val.Realtime.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 0);
				x += val.SizeDelta.x;
				y = val.SizeDelta.y;

				if (PartIdentifier != string.Empty)
				{
					SetCover(new ElementF(new Vector2(Neg.GetComponent<RectTransform>().sizeDelta.x, y), "+", Neg), IndexofS, PartIdentifier);
				}
			}
			else
			{
				GameObject Sqrt = Instantiate(UIObjects[18], DispPar.transform);
				Sqrt.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
				Sqrt.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(Sqrt.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, val.SizeDelta.y / Mathf.Cos(0.13002703f));
				Sqrt.transform.GetChild(0).Find("Head").GetComponent<RectTransform>().sizeDelta = new Vector2(val.SizeDelta.x, Sqrt.transform.GetChild(0).Find("Head").GetComponent<RectTransform>().sizeDelta.y);

				Sqrt.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(Sqrt.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y / 2 * Mathf.Sin(0.13002703f) + 80f * Mathf.Sin(0.32742375f), 0);
				if (PartIdentifier == string.Empty)
				{
					Sqrt.transform.GetChild(0).GetComponent<Image>().color = col;
					Sqrt.transform.GetChild(0).Find("Head").GetComponent<Image>().color = col;
					Sqrt.transform.GetChild(0).Find("Parts").GetComponent<Image>().color = col;
				}
				Sqrt.SetActive(true);

				val.Realtime.transform.SetParent(DispPar.transform);
				// The argument's start grows with the stretched sign height through the same sine
				// terms used to offset the sign.
				float TheX = Sqrt.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y * Mathf.Sin(0.13002703f) + 80f * Mathf.Sin(0.32742375f);
				val.Realtime.GetComponent<RectTransform>().anchoredPosition = new Vector2(TheX, 0);
				x = val.SizeDelta.x + Sqrt.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y * Mathf.Sin(0.13002703f) + 80f * Mathf.Sin(0.32742375f);
				y += 20f;
				if (PartIdentifier != string.Empty)
				{
					float Width = Sqrt.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y * Mathf.Sin(0.13002703f) + 80f * Mathf.Sin(0.32742375f);
					Sqrt.transform.Find("LeftBox").GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
					Sqrt.transform.Find("LeftBox").GetComponent<RectTransform>().sizeDelta = new Vector2(Width / 2, y);
					Sqrt.transform.Find("LeftBox").gameObject.SetActive(true);

					Sqrt.transform.Find("RightBox").GetComponent<RectTransform>().anchoredPosition = new Vector2(Width / 2, 0);
					Sqrt.transform.Find("RightBox").GetComponent<RectTransform>().sizeDelta = new Vector2(Width / 2, y);
					Sqrt.transform.Find("RightBox").gameObject.SetActive(true);

					// The boxes put the cursor before the outer "(" (IndexofS - 1) or at the
					// argument start (IndexofS + 2), matching the "(", F, "(" layout.
					Sqrt.transform.Find("LeftBox").GetComponent<Button>().onClick.AddListener(() =>
					{
						//Press Button
						SetCursorPlace(Sqrt.transform.Find("LeftBox").gameObject, new Vector2(-50, 0), IndexofS - 1, PartIdentifier);
					});
					Sqrt.transform.Find("RightBox").GetComponent<Button>().onClick.AddListener(() =>
					{
						//Press Button
						SetCursorPlace(Sqrt.transform.Find("RightBox").gameObject, new Vector2(Width / 2 - 50, 0), IndexofS + 2, PartIdentifier);
					});

					// Finds the argument's closing ")", so the cover after the content puts the
					// cursor just past it.
					int rr = 0;
					int index = IndexofS;
					List<string> SpecExpr = SelectExpression(PartIdentifier);
					for (int i = IndexofS + 1; i < SpecExpr.Count; i++)
					{
						if (SpecExpr[i] == "(")
						{
							rr++;
						}
						else if (SpecExpr[i] == ")")
						{
							rr--;
						}
						if (rr == -1)
						{
							index = i;
							break;
						}
					}

					GameObject LeftCover = Instantiate(UIObjects[33], DispPar.transform);
					LeftCover.GetComponent<RectTransform>().anchoredPosition = new Vector2(TheX + val.SizeDelta.x, 0);
					LeftCover.GetComponent<RectTransform>().sizeDelta = new Vector2(40, val.SizeDelta.y);
					LeftCover.GetComponent<Button>().onClick.AddListener(() =>
					{
						//Press Button
						SetCursorPlace(LeftCover, Vector2.zero, index + 1, PartIdentifier);
					});
					LeftCover.SetActive(true);

				}
			}
		}
		else
		{
			if (s != "Bracket")
			{
				// The height is raised to the name text's height when the argument is shorter.
				GameObject smallFunc = Instantiate(UIObjects[12], DispPar.transform);
				smallFunc.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
				if (y < LayoutUtility.GetPreferredHeight(smallFunc.GetComponent<RectTransform>()) * smallFunc.transform.localScale.y)
				{
					y = LayoutUtility.GetPreferredHeight(smallFunc.GetComponent<RectTransform>()) * smallFunc.transform.localScale.y;
				}
				smallFunc.GetComponent<Text>().text = s;
				if (PartIdentifier == string.Empty)
				{
					smallFunc.GetComponent<Text>().color = col;
				}

				x = LayoutUtility.GetPreferredWidth(smallFunc.GetComponent<RectTransform>()) * smallFunc.transform.localScale.x;
			}

			val.Realtime.transform.SetParent(DispPar.transform);

			// For named functions Xstar is the name's width, so the brackets follow the name.
			CreateBrackets(col, s == "Bracket", IndexofS, PartIdentifier, DispPar, x, new Vector2(val.SizeDelta.x, y), out float ContentStart, out x);
			val.Realtime.GetComponent<RectTransform>().anchoredPosition = new Vector2(ContentStart, 0);
		}

		Outp = new ElementF(new Vector2(x, y), string.Empty, DispPar);
	}

	/// <summary>
	/// Draws "(" at Xstar and ")" after ContentSize.x, both stretched vertically to the content
	/// height; content 160 high with text 80 high gives a y scale of 2. Returns where the content
	/// starts and where the right bracket ends. With covers on, the left bracket is covered as a
	/// "Bracket" element at index - 1, and when CanGoLeft is false the cover also spans from 0 to
	/// take in the function name.
	/// </summary>
	public void CreateBrackets(Color col, bool CanGoLeft, int index, string PartIdentifier, GameObject Element, float Xstar, Vector2 ContentSize, out float ContentStart, out float XTotal)
	{
		float X = Xstar;
		GameObject LeftBracket = Instantiate(UIObjects[12], Element.transform);
		LeftBracket.GetComponent<Text>().text = "(";
		LeftBracket.GetComponent<RectTransform>().anchoredPosition = new Vector2(Xstar, 0);
		if (PartIdentifier == string.Empty)
		{
			LeftBracket.GetComponent<Text>().color = col;
		}
		LeftBracket.SetActive(true);
		LeftBracket.transform.localScale = new Vector2(LeftBracket.transform.localScale.x, ContentSize.y / LayoutUtility.GetPreferredHeight(LeftBracket.GetComponent<RectTransform>()));
		if (PartIdentifier != string.Empty)
		{
			if (CanGoLeft)
			{
				SetCover(new ElementF(new Vector2(LeftBracket.transform.localScale.x * LayoutUtility.GetPreferredWidth(LeftBracket.GetComponent<RectTransform>()), ContentSize.y), "Bracket", Element), index - 1, PartIdentifier);
			}
			else
			{
				SetCover(new ElementF(new Vector2(Xstar + LeftBracket.transform.localScale.x * LayoutUtility.GetPreferredWidth(LeftBracket.GetComponent<RectTransform>()), ContentSize.y), "Bracket", Element), index - 1, PartIdentifier);
			}
		}



		X += LayoutUtility.GetPreferredWidth(LeftBracket.GetComponent<RectTransform>()) * LeftBracket.transform.localScale.x;
		ContentStart = X;
		X += ContentSize.x;
		GameObject RightBracket = Instantiate(UIObjects[12], Element.transform);
		RightBracket.GetComponent<Text>().text = ")";
		RightBracket.GetComponent<RectTransform>().anchoredPosition = new Vector2(X, 0);
		if (PartIdentifier == string.Empty)
		{
			RightBracket.GetComponent<Text>().color = col;
		}
		RightBracket.SetActive(true);
		RightBracket.transform.localScale = new Vector2(RightBracket.transform.localScale.x, ContentSize.y / LayoutUtility.GetPreferredHeight(RightBracket.GetComponent<RectTransform>()));

		if (PartIdentifier != string.Empty)
		{
			List<string> SpecExpr = SelectExpression(PartIdentifier);
			int rr = 0;
			// Scans from index + 2, past the openers, for the content's ")". Its left half cover
			// puts the cursor at that ")", and its right half two tokens later, past both closers.
			for (int i = index + 2; i < SpecExpr.Count; i++)
			{
				if (SpecExpr[i] == "(")
				{
					rr++;
				}
				else if (SpecExpr[i] == ")")
				{
					rr--;
				}
				if (rr == -1)
				{
					index = i;
					break;
				}
			}

			Vector2 SizeStuff = new Vector2(LayoutUtility.GetPreferredWidth(RightBracket.GetComponent<RectTransform>()) * RightBracket.transform.localScale.x, ContentSize.y);

			GameObject LeftCover = Instantiate(UIObjects[33], Element.transform);
			LeftCover.GetComponent<RectTransform>().anchoredPosition = new Vector2(X, 0);
			LeftCover.GetComponent<RectTransform>().sizeDelta = new Vector2(SizeStuff.x / 2, SizeStuff.y);
			LeftCover.GetComponent<Button>().onClick.AddListener(() =>
			{
				//Press Button
				SetCursorPlace(LeftCover, Vector2.zero, index, PartIdentifier);
			});
			GameObject RightCover = Instantiate(UIObjects[33], Element.transform);
			RightCover.GetComponent<RectTransform>().anchoredPosition = new Vector2(X + SizeStuff.x / 2, 0);
			RightCover.GetComponent<RectTransform>().sizeDelta = new Vector2(SizeStuff.x / 2, SizeStuff.y);
			RightCover.GetComponent<Button>().onClick.AddListener(() =>
			{
				//Press Button
				SetCursorPlace(RightCover, new Vector2(SizeStuff.x / 2, 0), index + 2, PartIdentifier);
			});
			LeftCover.SetActive(true);
			RightCover.SetActive(true);
			if (CursorIndex == index && CursorPlace == PartIdentifier)
			{
				AfterCompleteDisplayCursor = delegate()
				{
					SetCursorPlace(LeftCover, Vector2.zero, index, PartIdentifier);
				};
			}
			else if (CursorIndex == index + 2 && CursorPlace == PartIdentifier)
			{
				AfterCompleteDisplayCursor = delegate ()
				{
					SetCursorPlace(RightCover, new Vector2(SizeStuff.x / 2, 0), index + 2, PartIdentifier);
				};
			}
		}

		X += LayoutUtility.GetPreferredWidth(RightBracket.GetComponent<RectTransform>()) * RightBracket.transform.localScale.x;

		XTotal = X;
	}

	/// <summary>
	/// Clicking the open tab closes it. Clicking another tab while one is open slides the page
	/// strip to -(tab - 1) × width. Opening from closed lowers UIObjects[6] by 260, moves the
	/// formula into the space left, and jumps the strip without a tween. On a 1920-high canvas the
	/// formula goes to -(380 + 710) + 960 = -130.
	/// </summary>
	public void SetTab(int tab)
	{
		if (tab == CurrentTab)
		{
			//Tab = 0
			UIObjects[tab + 1].GetComponent<Image>().DOColor(new Color32(33, 33, 33, 255), 0.2f);
			UIObjects[6].GetComponent<RectTransform>().DOAnchorPosY(0, 0.2f);
			UIObjects[41].GetComponent<RectTransform>().DOAnchorPosY(0, 0.2f);
			CurrentTab = 0;
		}
		else if (CurrentTab != 0)
		{
			UIObjects[CurrentTab + 1].GetComponent<Image>().DOColor(new Color32(33, 33, 33, 255), 0.2f);
			UIObjects[tab + 1].GetComponent<Image>().DOColor(new Color32(51, 51, 51, 255), 0.2f);
			CurrentTab = tab;
			UIObjects[20].GetComponent<RectTransform>().DOAnchorPosX(- (tab - 1) * CanvasSize.x, 0.2f);
		}
		else
		{
			UIObjects[tab + 1].GetComponent<Image>().DOColor(new Color32(51, 51, 51, 255), 0.2f);
			CurrentTab = tab;
			UIObjects[6].GetComponent<RectTransform>().DOAnchorPosY(- 260f, 0.2f);
			UIObjects[41].GetComponent<RectTransform>().DOAnchorPosY(- (380 + (CanvasSize.y - 120 - 380) / 2) + CanvasSize.y / 2, 0.2f);
			UIObjects[20].GetComponent<RectTransform>().anchoredPosition = new Vector2(-(tab - 1) * CanvasSize.x, 0);
		}
	}
	/// <summary>
	/// Converts components to the serial form used in snapshots and copies; callers apply DeepClone
	/// to the returned list.
	/// </summary>
	public List<VectorVarSerial> VectorVarToSerial(List<VectorVar> vectorVars)
	{
		List<VectorVarSerial> VectorVarSerials = new List<VectorVarSerial>();
		for (int i = 0; i < vectorVars.Count; i++)
		{
			VectorVarSerials.Add(new VectorVarSerial(vectorVars[i].VectorIdentity, vectorVars[i].Y, vectorVars[i].Formula, vectorVars[i].FormulaQueue, vectorVars[i].SizeDeltaX, vectorVars[i].SizeDeltaY));
		}
		return VectorVarSerials;
	} 
	/// <summary>
	/// Rebuilds components from the serial form with Realtime null, so the next DisplayExpression
	/// creates their objects.
	/// </summary>
	public List<VectorVar> SerialToVectorVar(List<VectorVarSerial> vectorVars)
	{
		List<VectorVar> VectorVars = new List<VectorVar>();
		for (int i = 0; i < vectorVars.Count; i++)
		{
			VectorVars.Add(new VectorVar(vectorVars[i].VectorIdentity, vectorVars[i].Y, vectorVars[i].Formula, vectorVars[i].FormulaQueue, vectorVars[i].SizeDeltaX, vectorVars[i].SizeDeltaY, null));
		}
		return VectorVars;
	} 
}
