/*
 * Builds short-lived GUI pieces with the EvilGui widgets, all in relative coordinates: a sliding
 * on-screen message, left or right dialog boxes returned as a Dialog bundle, and a full-screen
 * modal with one button per label. Each component name begins with "Message", "DialogBox" or
 * "Modal" followed by a dot or underscore. The message removes itself through
 * destroyGuiComponent("Message", name) when it finishes fading, and destroyModal passes "Modal" to
 * destroyGui.
 */
using UnityEngine;

/// <summary>
/// The three parts of one dialog box, returned so the caller can change or remove them later.
/// </summary>
public class Dialog {
  public EvilGuiPanel backGround;
  public EvilGuiLabel dialog;
  public EvilGuiImage character;
}

public class GuiHelper {

  /// <summary>
  /// Timeline: the label fades in over appearTime and slides in from xDistance over appearTime/3.
  /// The slide-out to -xDistance, lasting appearTime/4 with a delay of stayTime, is queued after
  /// the slide-in. After appearTime/3 + stayTime it fades out over appearTime/3 and then destroys
  /// itself. Example: appearTime 0.9 and stayTime 2 give a 0.3 s slide-in and a fade starting at
  /// 2.3 s. The returned easing is the slide-out.
  /// </summary>
  public static Easing message(string message, float stayTime, float appearTime, float xDistance) {
    // A random suffix from 0 to 9999 gives each message its own component name.
    EvilGuiLabel lb = EvilGuiLabel.create("Message.msg_" + Random.Range(0, 10000), message, 0f, 0.07f);
    lb.setCoordsType(EvilGuiComponent.CoordsType.Relative);
    lb.setSkin("GAME_Message_Text");
    lb.setAlignment(EvilGuiComponent.Align.Top, EvilGuiComponent.Align.Middle);
    // Called before the easing calls below read lb.y.
    lb.Update();
    lb.appear(appearTime);
    // Raised by 2000, compared with 1000 for the modal root.
    lb.zorder += 2000;
    Easing ua = lb.slideFrom(new Vector2(xDistance, lb.y), appearTime / 3f, EasingType.OutCubic);

    Easing dis = lb.disappear(appearTime / 3f).setOnEasingComplete(delegate (Easing obj) {
      EvilGui.Self.destroyGuiComponent("Message", lb.name);
    }).setDelay(appearTime / 3f + stayTime);
    var sio = lb.slideInOut(new Vector2(0f, lb.y), new Vector2(-xDistance, lb.y), appearTime / 4f, EasingType.InCubic).setDelay(stayTime);

    ua.queueEasing(sio, false);

    return sio;
  }
  /// <summary>
  /// The panel is 0.7 by 0.25 at (x, y), anchored top-left. The portrait sits at (x-0.05, y-0.11)
  /// with height 0.35 and width passed as -1. The label is placed inside the panel at (0.3, 0.06).
  /// </summary>
  public static Dialog dialogBoxLeft(string text, string image, float x, float y) {
    int rand = Random.Range(0, 1000000);
    // All three names share one random number from 0 to 999999, which ties the parts of one box
    // together.
    EvilGuiPanel back = EvilGuiPanel.create("DialogBox.P_" + rand, x, y, 0.7f, 0.25f, null, EvilGuiComponent.Align.Top, EvilGuiComponent.Align.Left);
    back.setCoordsType(EvilGuiComponent.CoordsType.Relative);
    back.setSkin("Dialog_Box");

    EvilGuiImage img = EvilGuiImage.create("DialogBox.I_" + rand, ResourceManager.loadTexture(image), x - 0.05f, y - 0.11f, -1, 0.35f, null, EvilGuiComponent.Align.Top, EvilGuiComponent.Align.Left);
    img.setCoordsType(EvilGuiComponent.CoordsType.Relative);
    EvilGuiLabel label = EvilGuiLabel.create("DialogBox_L_" + rand, text, 0.3f, 0.06f, back);
    label.setCoordsType(EvilGuiComponent.CoordsType.Relative);
    label.setSkin("Dialog_Label");
    label.setAlignment(EvilGuiComponent.Align.Middle, EvilGuiComponent.Align.Left);
    label.setFontSize(0.2f);
    return new Dialog { backGround = back, character = img, dialog = label };

  }

  /// <summary>
  /// Same as dialogBoxLeft but anchored top-right. The label is placed at (0.03, 0.06) and gets
  /// Middle/Left alignment at creation as well as through setAlignment.
  /// </summary>
  public static Dialog dialogBoxRight(string text, string image, float x, float y) {
    int rand = Random.Range(0, 1000000);
    EvilGuiPanel back = EvilGuiPanel.create("DialogBox.P_" + rand, x, y, 0.7f, 0.25f, null, EvilGuiComponent.Align.Top, EvilGuiComponent.Align.Right);
    back.setCoordsType(EvilGuiComponent.CoordsType.Relative);
    back.setSkin("Dialog_Box");

    EvilGuiImage img = EvilGuiImage.create("DialogBox.I_" + rand, ResourceManager.loadTexture(image), x - 0.05f, y - 0.11f, -1, 0.35f, null, EvilGuiComponent.Align.Top, EvilGuiComponent.Align.Right);
    img.setCoordsType(EvilGuiComponent.CoordsType.Relative);
    EvilGuiLabel label = EvilGuiLabel.create("DialogBox_L_" + rand, text, 0.03f, 0.06f, back, EvilGuiComponent.Align.Middle, EvilGuiComponent.Align.Left);
    label.setCoordsType(EvilGuiComponent.CoordsType.Relative);
    label.setSkin("Dialog_Label");
    label.setAlignment(EvilGuiComponent.Align.Middle, EvilGuiComponent.Align.Left);
    label.setFontSize(0.2f);
    return new Dialog { backGround = back, character = img, dialog = label };
  }

  /// <summary>
  /// Covers the whole area (0, 0, 1, 1) with a root that gathers clicks and moves, with a centred
  /// half-size panel, title, body text and a button bar. buttons[i] is paired with delegates[i], so
  /// delegates needs at least as many entries as buttons, and releasing the mouse on button i runs
  /// delegates[i].
  /// </summary>
  public static void modalWindow(string title, string text, string[] buttons, EvilGuiComponent.EvilGuiEvent[] delegates) {
    EvilGuiContainer root = EvilGuiContainer.create("Modal.bg", 0, 0, 1, 1);
    root.setCoordsType(EvilGuiComponent.CoordsType.Relative);
    root.zorder += 1000;
    root.gatherClicks = true;
    root.gatherMoves = true;
    EvilGuiPanel panel = EvilGuiPanel.create("Modal.panel", 0, 0, 0.5f, 0.5f, root, EvilGuiComponent.Align.Middle, EvilGuiComponent.Align.Middle);
    panel.setCoordsType(EvilGuiComponent.CoordsType.Relative);
    panel.setSkin("Dialog_Box");
    panel.setColor(Color.white);

    EvilGuiLabel titleLabel = EvilGuiLabel.create("Modal.title", title, 0, 0.03f, panel, EvilGuiComponent.Align.Top, EvilGuiComponent.Align.Middle);
    titleLabel.setCoordsType(EvilGuiComponent.CoordsType.Relative);
    titleLabel.setSkin("GAME_MenuButton");
    titleLabel.setAlignment(EvilGuiComponent.Align.Top, EvilGuiComponent.Align.Middle);
    titleLabel.setFontSize(0.08f);

    EvilGuiLabel textLabel = EvilGuiLabel.create("Modal.text", text, 0.03f, 0.2f, panel);
    textLabel.setCoordsType(EvilGuiComponent.CoordsType.Relative);
    textLabel.setSkin("Dialog_Label");
    textLabel.setAlignment(EvilGuiComponent.Align.Top, EvilGuiComponent.Align.Left);
    textLabel.setFontSize(0.1f);

    EvilGuiImage imgBg = EvilGuiImage.create("Modal.imgBg", ResourceManager.loadTexture("Textures/Gui/bar_modal"), 0, -0.1f, 1.3f, -1, panel, EvilGuiComponent.Align.Bottom, EvilGuiComponent.Align.Middle);
    imgBg.setCoordsType(EvilGuiComponent.CoordsType.Relative);
    EvilGuiContainer cntButtons = EvilGuiContainer.create("Modal.cnt", 0, 0, 0.6f, 1, imgBg, EvilGuiComponent.Align.Middle, EvilGuiComponent.Align.Middle);
    cntButtons.setCoordsType(EvilGuiComponent.CoordsType.Relative);
    // One counter serves both the unique button names and the delegate index.
    int i = 0;
    foreach (string b in buttons) {
      EvilGuiImage imgBtn = EvilGuiImage.create("Modal.imgbt" + i, ResourceManager.loadTexture("Textures/Gui/button_modal"), 0, 0, -1, 0.7f, cntButtons, EvilGuiComponent.Align.Middle, EvilGuiComponent.Align.Left);
      imgBtn.setCoordsType(EvilGuiComponent.CoordsType.Relative);
      EvilGuiLabel labelBtn = EvilGuiLabel.create("Modal.label" + i, b, 0f, 0f, imgBtn, EvilGuiComponent.Align.Middle, EvilGuiComponent.Align.Middle);
      labelBtn.setCoordsType(EvilGuiComponent.CoordsType.Relative);
      labelBtn.setSkin("GAME_MenuButton");
      labelBtn.setFontSize(0.8f);
      imgBtn.registerDelegate("onMouseUp", delegates[i]);
      i++;
    }
    // Spreads the buttons horizontally across the button container, which is 0.6 of the bar's
    // width.
    cntButtons.setLayout(EvilGuiContainer.ContainerLayout.HorizontalDistributed, EvilGuiComponent.Align.Left);
  }

  public static void destroyModal() {
    EvilGui.Self.destroyGui("Modal");
  }
}
