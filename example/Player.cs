// The player's side: typed commands turned into frames and input, and the view printed as the
// screen would show it.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every command works on the one session held in Engine's statics, and each input is followed by
/// at least one Engine.Step so the game's Update sees it; this class keeps no state of its own.
/// </summary>
public static class Player
{
    /// <summary>A lifted panel rides this far above the finger (NumberController.pickupOffset).</summary>
    const float PickupOffset = 1f;

    /// <summary>A new play session from the scene, with fresh statics; returns the view.</summary>
    public static string Start(string scene)
    {
        // Reset comes first so that the objects of an earlier session are gone and the game's
        // statics are back at their first values before the scene is built.
        Engine.Reset(typeof(GameMaster).Assembly);
        // Engine.Reset leaves the scene table filled, so the builders are registered only on the
        // first Start of the process.
        if (Engine.Scenes.Count == 0) Scenes.Register();
        // LoadScene only marks the scene as pending; the Step after it builds the scene at the end
        // of its frame and runs Awake, so the first view shows the scene before any Start has run.
        Engine.LoadScene(scene);
        Engine.Step();
        return View();
    }

    /// <summary>Runs one command; returns the view for wait and show, else an empty string.</summary>
    public static string Do(string line)
    {
        // Repeated spaces give no empty words, so "drag  0 2 3" still reads as four words, and a
        // blank line does nothing.
        var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return string.Empty;
        switch (w[0])
        {
            case "wait":
                // Engine.Run turns the seconds into a rounded count of whole frames and steps each
                // one before the view is taken.
                Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                return View();
            case "show":
                return View();
            case "drag":
                return Drag(int.Parse(w[1]), int.Parse(w[2]), int.Parse(w[3]));
            case "press":
                // Instantiated copies carry "(Clone)" in their name, so it is cut off to let a
                // prefab's button be pressed by the name it was built with.
                var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name.Replace("(Clone)", "") == w[1]).ToArray();
                // The optional N counts from 1 among the buttons of that name, in the order
                // FindObjectsOfType returns them, so "press map 2" takes the second.
                int n = w.Length > 2 ? int.Parse(w[2]) : 1;
                if (buttons.Length < n || !buttons[n - 1].Click()) return "no button '" + w[1] + "' to press\n";
                // One frame after the click lets Update and any scene load that was asked for run
                // before the next command.
                Engine.Step();
                return string.Empty;
            case "choose":
                var dd = UnityEngine.Object.FindObjectsOfType<Dropdown>().FirstOrDefault(d => d.name == w[1]);
                if (!dd) return "no dropdown '" + w[1] + "'\n";
                dd.value = int.Parse(w[2]);
                return string.Empty;
            case "tap":
                // A tap is a touch frame and then a release frame at one fixed point, (100, 100).
                Touch(new Vector2(100, 100), true);
                Touch(new Vector2(100, 100), false);
                return string.Empty;
            case "key":
                // Escape is the key sent whatever word follows "key", and one frame is stepped for
                // the game to read it.
                Input.Press(KeyCode.Escape);
                Engine.Step();
                return string.Empty;
            default:
                return "commands: wait S, drag R X Y, press NAME [N], choose NAME V, tap, key escape, show\n";
        }
    }

    /// <summary>
    /// Each touch sample is its own frame, so the game's Update sees every position in turn.
    /// </summary>
    static void Touch(Vector2 at, bool touching)
    {
        Input.Touch(at, touching);
        Engine.Step();
    }

    /// <summary>Press on the panel in reserve slot r, move, release so the raised panel lands on square x,y.</summary>
    static string Drag(int r, int x, int y)
    {
        var gm = UnityEngine.Object.FindObjectOfType<GameMaster>();
        var to = gm ? gm.GetSquare(x, y) : null;
        // Only slots 0 to 2 exist and an empty slot has nothing to lift; no GameMaster in the
        // scene, or no square from GetSquare, ends the same way.
        if (!to || r < 0 || r > 2 || !gm.reserveSquare[r].GetNumber()) return "nothing to drag there\n";
        Vector2 from = gm.reserveSquare[r].transform.position;
        Vector2 target = to.transform.position;
        // The finger aims PickupOffset below the square so that the panel, held that far above the
        // finger, sits on the square at release; for a square at y = 1 the finger goes to y = 0.
        target.y -= PickupOffset;
        Touch(from, true);
        // Ten moves at i / 10, from 0.1 to 1.0 of the way, with the last one on the target itself,
        // so a drag takes twelve frames counting the press and the release.
        for (int i = 1; i <= 10; i++) Touch(Vector2.Lerp(from, target, i / 10f), true);
        Touch(target, false);
        return string.Empty;
    }

    public static string View()
    {
        var s = new StringBuilder();
        s.AppendLine("== " + Engine.ActiveScene + " ==");
        // Every object is reached through its Transform, and those whose name ends in Panel are
        // listed by name.
        var all = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToArray();
        var panels = all.Where(g => g.name.EndsWith("Panel")).Select(g => g.name).ToArray();
        if (panels.Length > 0) s.AppendLine("panels: " + string.Join(" ", panels));
        // Texts holding an empty string are left out, so only labels that show something appear,
        // as score=120.
        var texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != string.Empty).Select(t => t.name + "=" + t.text).ToArray();
        if (texts.Length > 0) s.AppendLine("texts: " + string.Join("  ", texts));
        var nodes = UnityEngine.Object.FindObjectsOfType<StageNode>();
        if (nodes.Length > 0)
            s.AppendLine("stages: " + string.Join(" ", nodes.Select(n => n.stageNoText.text + (n.isReleased ? "(open" + new string('*', n.starImg.Count(i => i.sprite == n.getStarSp)) + ")" : "(locked)"))));
        var gm = UnityEngine.Object.FindObjectOfType<GameMaster>();
        if (gm && gm.board.activeInHierarchy) Board(s, gm);
        // Only enabled and interactable buttons are listed, and a name shared by several buttons
        // is printed once.
        var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.enabled && b.interactable).Select(b => b.name.Replace("(Clone)", "")).Distinct();
        s.AppendLine("buttons: " + string.Join(" ", buttons));
        return s.ToString();
    }

    static void Board(StringBuilder s, GameMaster gm)
    {
        if (gm is StageGameMaster sgm)
        {
            // The delete-count icons are instantiated copies, so they are found by their clone
            // name; each icon showing deleteCountSprite counts as deleted, and 2 of 5 reads 2/5.
            var icons = UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.name == "deleteCountIcon(Clone)").ToArray();
            s.AppendLine("stars: " + sgm.starSrs.Count(i => i.sprite == sgm.starSprite) + "  deleted: " + icons.Count(i => i.sprite == sgm.deleteCountSprite) + "/" + icons.Length
                + (sgm.clearPanel.activeSelf ? "  clear stars: " + sgm.clearPanel.GetComponent<StageClearEffect>().stars.Count(g => g.activeSelf) : ""));
        }
        // Hearts are printed only while their controller's object is active; a heart counts as
        // left while its image holds heartSprites[0].
        if (gm.lifeSpeedControler.gameObject.activeSelf)
            s.AppendLine("hearts: " + gm.lifeSpeedControler.heartObjs.Count(h => h.GetComponent<Image>().sprite == gm.lifeSpeedControler.heartSprites[0])
                + "  timer: " + gm.timerBar.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        s.AppendLine("board (x right, y up; S stone, D dynamite, * target; R change, M^v<> move, X exchange, F fall):");
        // Rows run from the top y down to 0 so that y grows upward on screen; colCount bounds both
        // axes, so the board is square.
        for (int y = GameMaster.colCount - 1; y >= 0; y--)
        {
            s.Append(y + " |");
            // Each cell is right-aligned in six characters, which fits a mark, a colon, a kind
            // letter, two digits and a star, as R:S12*.
            for (int x = 0; x < GameMaster.colCount; x++) s.Append(Cell(gm.GetSquare(x, y)).PadLeft(6));
            s.AppendLine();
        }
        s.Append("   ");
        for (int x = 0; x < GameMaster.colCount; x++) s.Append(x.ToString().PadLeft(6));
        s.AppendLine();
        // Each slot prints its panel's number or a blank, as 0:[3] 1:[ ] 2:[7].
        s.AppendLine("reserve: " + string.Join(" ", gm.reserveSquare.Select((r, i) => i + ":[" + (r.GetNumber() ? r.GetNumber().GetNumber().ToString() : " ") + "]")));
    }

    static string Cell(SquareController sc)
    {
        // The angle of a move square's arrow picks its letter: z / 90 is rounded, taken modulo 4
        // and used to index ^<v>, so 0° gives ^, 90° <, 180° v and 270° >.
        string mark = sc is RandomChangeSquareController ? "R" : sc is ExchangeWithNeighborSquareController ? "X" : sc is FallSquareController ? "F"
            : sc is MoveSquareController m ? "M" + "^<v>"[(int)Math.Round(m.moveImage.localRotation.eulerAngles.z / 90) % 4] : "";
        var n = sc.GetNumber();
        if (!n) return mark + ".";
        // Obstacles print S and dynamite D before the number, and plain numbers get no letter.
        string kind = n.Type == NumberController.NUMBER_TYPE.OBSTACLE ? "S" : n.Type == NumberController.NUMBER_TYPE.DYNAMITE ? "D" : "";
        // Numbers of 99 or more print ## to keep the width, so a random-change square holding a
        // target stone of 5 reads R:S5*.
        return mark + (mark != "" ? ":" : "") + kind + (n.GetNumber() >= 99 ? "##" : n.GetNumber().ToString()) + (n.GetTarget() ? "*" : "");
    }
}
