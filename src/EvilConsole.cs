/*
 * An in-game developer console: a static, size-capped line buffer collects log messages filtered
 * by a level threshold, and a sliding NGUI panel redraws its visible window only when the static
 * changed flag is set. Typed input and ConsoleButton presses both go through onCommand, which
 * filters characters, records newest-first history, splits the text into a root word and
 * parameters, and calls the matching registered Command delegate. Awake must run before anything
 * registers or sends commands, because it sets Self and creates the command, button and history
 * collections. Tab completes command names by prefix, then the command's parameter options,
 * printing candidates in columns and filling in the longest common prefix.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConsoleButton : MonoBehaviour
{
	public UILabel		label;
	public UIButton		button;
	public string[]		commandsToExecute;

	public void initialize(string text, string commands)
	{
		label.text = text;
		// Entries are not trimmed and empty ones are kept. onCommand later ignores blank entries
		// and trims surrounding spaces, so "help, clear" runs "help" and then "clear".
		commandsToExecute = commands.Split(new string[]{ "," }, System.StringSplitOptions.None);
	}

	public void onPress()
	{
		// Each entry goes through the same path as typed input, including character filtering and
		// history recording, in the order listed.
		for(int i=0; i < commandsToExecute.Length; i++)
		{
			EvilConsole.Self.onCommand(commandsToExecute[i]);
		}
	}
}


public class EvilConsole : MonoBehaviour
{
	public delegate void			OnConsoleToggled(bool enabled);

	public bool						showConsole = false;
	public KeyCode					toggleKey;

	public GameObject				backgroundBarrier;
	public UILabel					consoleTextPanel;
	public UIInput					inputText;
	public UIPanel					mainPanel;
	public UIPanel					buttonsPanel;
	public UITable					buttonsTable;

	public GameObject				consoleButtonBlueprint;

	private int 					offsetY = 0;
	private string[]				llstring;

	protected static 	Dictionary<string,ConsoleButton>	buttons;
	protected static 	List<Command>						commandsList;
	/// <summary>
	/// Command history kept newest first: index 0 is the most recent command, and the arrow keys
	/// walk it through bufferIndex.
	/// </summary>
	protected static 	List<string>						commandBuffer;

	protected static	string 							allowedChars;
	
	/// <summary>
	/// Maximum number of stored lines; once exceeded, the oldest line is discarded.
	/// </summary>
	public static	int				bufferLines = 300;

	public class Command
	{
		public delegate void CommandDelegate(string command, string param, string[] parArray);
		public delegate string[] AutocompleteOptionsDelegate();

		public string name;
		public string helpTooltip;

		public CommandDelegate commandDelegate;
		public AutocompleteOptionsDelegate autocompleteOptionsDelegate;

		public Command(string _name, string _helpTooltip, CommandDelegate cmdDelegate, AutocompleteOptionsDelegate autocompleteOptionsDelegate = null)
		{
			name = _name;
			helpTooltip = _helpTooltip;
			commandDelegate = cmdDelegate;
			this.autocompleteOptionsDelegate = autocompleteOptionsDelegate;
		}
	}

	public int 						showLines = 20;
	protected int 					height;

	/// <summary>
	/// A level-filtered message is stored only when its level is less than or equal to this
	/// threshold.
	/// </summary>
	public static ConsoleLogLevel	messageThresold = ConsoleLogLevel.Info;

	protected static List<string>	lines = new List<string>();

	public static OnConsoleToggled	onConsoleToggled = null;

	public static bool				_opened = false;
	private int						bufferIndex=-1;
	private bool					consoleMoving;
	private bool					commandsLocked;
	public static bool				opened
	{
		get
		{
			return _opened;
		}
		set
		{
			// Setting the value also shows or hides backgroundBarrier and notifies listeners, so
			// it requires Self to be assigned.
			_opened = value;
			Self.backgroundBarrier.SetActive(_opened);
			if (onConsoleToggled != null)
                onConsoleToggled(_opened);
		}
	}

	protected static EvilConsole _self;
	
	public static EvilConsole Self
	{
		get
		{
			return _self;
		}
	}
	
	private void Awake()
	{
		_self = this;
		// The names must follow ConsoleLogLevel's numeric order, because commandLogLevel converts
		// between array index and level by casting.
		llstring = new string[] {"Error", "Warning", "Info", "DebugMessage"};

		// Any input character missing from this set, such as a tab or a non-ASCII letter, is
		// dropped by onCommand before parsing.
		allowedChars = " ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789|\\!\"=?^-_,;.:#<>+*@$%&/()[]{}";


		buttons = new Dictionary<string, ConsoleButton>();
		commandsList = new List<Command>();
		commandBuffer = new List<string>();

		// If GameOptions is not available yet, the threshold keeps its default of Info.
		if (GameOptions.Self != null)
		{
			setLogLevel(GameOptions.Self.EvilConsole_LogLEvel);
		}
		

		//documentation commands
		registerCommand("help", new Command.CommandDelegate(commandHelp),	"Shows all available commands");
		registerCommand("loglevel", new Command.CommandDelegate(commandLogLevel),"Shows and sets actual loglevel.\nloglevel <Error,Warning,Info,DebugMessage>: sets log level\nloglevel: shows current loglevel");
		registerCommand("sysinfo", new Command.CommandDelegate(commandSysInfo),		"Show system infos");
		registerCommand("clear", new Command.CommandDelegate(commandClear),			"Clears the console");
		registerCommand("history", new Command.CommandDelegate(commandHistory),		"Shows command history");
		registerCommand("consoletest", new Command.CommandDelegate(commandTest),	"A console loglevel test");
	}

	private void Start()
	{
		mainPanel.enabled = false;
		buttonsPanel.enabled = false;
	}

	private void Update()
	{
		// Outside the editor, the console works only while the cheat code is active; otherwise an
		// open console is closed and all input is skipped.
		if ((!Application.isEditor) && (!CheatCode.Self.active))
		{
			if (opened)
				toggleConsole();
			return;
		}
		
		if ((InputDirector.getKeyDown("All",toggleKey)) || (opened && InputDirector.getKeyDown("All",KeyCode.Escape)))
		{
			inputText.value = string.Empty;
			toggleConsole();
			return;
		}
		
		if (opened)
		{
			if(InputDirector.getKeyDown("All",KeyCode.PageUp))
				upOnePage();
			if(InputDirector.getKeyDown("All",KeyCode.PageDown))
				downOnePage();
			if(InputDirector.getKeyDown("All",KeyCode.UpArrow))
				onUpArrow();
			if(InputDirector.getKeyDown("All",KeyCode.DownArrow))
				onDownArrow();
			if(InputDirector.getKeyDown("All",KeyCode.Home))
				firstPage();
			if(InputDirector.getKeyDown("All",KeyCode.End))
				lastPage();
			if(InputDirector.getKeyDown("All",KeyCode.Tab))
				AutoCompleteButton();
			
			// The console is redrawn at most once per frame and only after a change. changed is
			// static, so logging from anywhere triggers the redraw. The flag is cleared even when
			// showConsole is false.
			if (changed)
			{
				if (showConsole)
					drawConsole();
				changed = false;
			}
		}
	}


	public void firstPage()
	{
	}
	
	public void lastPage()
	{
		offsetY = 0;
		changed = true;
	}
	
	public void upOnePage()
	{
		// offsetY counts lines scrolled back from the newest; it is capped so that a full page
		// still shows.
		offsetY += showLines;

		// Example: with 100 lines and showLines 20, repeated presses give offsets 20, 40, 60 and
		// then stop at 80, which shows the oldest 20 lines.
		if (offsetY > Mathf.Max(0, lines.Count - showLines))
			offsetY = Mathf.Max(0, lines.Count - showLines);
		changed = true;
	}
	
	public void downOnePage()
	{
		offsetY -= showLines;
		changed = true;
		
		// An offset of 0 means the newest page is shown.
		if (offsetY < 0)
			offsetY = 0;
	}

	public void toggleConsole()
	{
		// showConsole false disables toggling entirely. consoleMoving blocks a second slide while
		// one is still animating.
		if (!showConsole)
			return;

		if (consoleMoving)
			return;

		Vector3[] corners = mainPanel.worldCorners;
		// Distance the panel slides, taken from the y difference of the panel's first two world
		// corners.
		float height = corners[0].y - corners[1].y;

		Vector3 startPos = transform.position;

		if (opened)
		{
			consoleMoving = true;
            inputText.RemoveFocus();
			// Over 0.25 s, mainPanel's y is eased while x and z stay at startPos. The panels are
			// disabled only after the slide out finishes.
			Easing.easeFloat(transform.position.y, transform.position.y - height,0.25f, EasingType.InOutCubic,RenderTimerType.UnityUpdate)
				.setOnEasingProgressFloat(delegate(Easing es, float val) { mainPanel.transform.position = new Vector3(startPos.x,val,startPos.z);})
					.setOnEasingComplete(delegate(Easing a) {
				consoleMoving = false;
				mainPanel.enabled = false;
				buttonsPanel.enabled = false;
			});
			// On close, opened turns false immediately so key handling stops at once. On open, it
			// becomes true only when the slide completes, so keys are ignored during the slide.
			opened = false;
			inputText.value = string.Empty;
		}
		else
		{
			mainPanel.enabled = true;
			buttonsPanel.enabled = true;

			consoleMoving = true;
			Easing.easeFloat(transform.position.y,transform.position.y + height,0.25f, EasingType.InOutCubic, RenderTimerType.UnityUpdate)
				.setOnEasingProgressFloat(delegate(Easing es, float val) { mainPanel.transform.position = new Vector3(startPos.x,val,startPos.z);})
				.setOnEasingComplete(delegate(Easing a) {
				consoleMoving = false;
				opened = true;
			});

			inputText.isSelected = true;
			inputText.value = string.Empty;
		}
	}

	public static void setLogLevel(ConsoleLogLevel level)
	{
		messageThresold = level;
	}

	/// <summary>
	/// Log the specified string.
	/// </summary>
	/// <param name="line">Line.</param>
	protected static void _log(string line)
	{
		lines.Add(line);
		changed = true;

		if (lines.Count > bufferLines)
			lines.RemoveAt(0);
	}

	/// <summary>
	/// Log the specified string.
	/// </summary>
	/// <param name="line">Line.</param>
	public static void log(string line)
	{
		_log(line);
	}

	/// <summary>
	/// Log the specified string.
	/// </summary>
	/// <param name="line">Line.</param>
	public static void log(string line, ConsoleLogLevel level)
	{
		// Lower levels are more severe. With the threshold at Info, Error, Warning and Info
		// messages are kept and DebugMessage messages are dropped.
		if (level <= messageThresold)
			_log(line);
	}

	/// <summary>
	/// Logs as info.
	/// </summary>
	/// <param name="line">Line</param>
	public static void info(string line)
	{
		// Bracketed hex codes are NGUI colour markup, and [-] ends the colour.
		log("[00F4EA][INFO][-] " + line, ConsoleLogLevel.Info);
	}

	/// <summary>
	/// Logs as warning.
	/// </summary>
	/// <param name="line">Line</param>
	public static void warning(string line)
	{
		log("[f4f400][WARNING][-] " + line,  ConsoleLogLevel.Warning);
	}

	/// <summary>
	/// Logs as debug.
	/// </summary>
	/// <param name="line">Line</param>
	public static void debug(string line)
	{
		log("[00ff00][DEBUG][-] " + line, ConsoleLogLevel.DebugMessage);
	}
	
	/// <summary>
	/// Logs as error.
	/// </summary>
	/// <param name="line">Line</param>
	public static void error(string line)
	{
		log("[ff0000][ERROR][-] " + line, ConsoleLogLevel.Error);
	}
	
	/// <summary>
	/// Logs a title.
	/// </summary>
	/// <param name="title">Title.</param>
	public static void title(string title)
	{
		// title uses the unfiltered log, so titles appear at any threshold.
		log("\n*** [ff7878]" + title + "[-] ***");
	}


	/// <summary>
	/// Shows the system infos.
	/// </summary>
	public static void systemInfo()
	{
		title("System Info");

		log("[00ff00]OS:[-] " + SystemInfo.operatingSystem);
		log("[00ff00]CPU:[-] " + SystemInfo.processorCount + " core, " + SystemInfo.processorType);
		log("[00ff00]Mem:[-] " + SystemInfo.systemMemorySize + "Mb");
		log("[00ff00]Gfx:[-] " + SystemInfo.graphicsDeviceVendor + " " + SystemInfo.graphicsDeviceVersion + " " + SystemInfo.graphicsMemorySize + "Mb");
		log("[00ff00]Res:[-] " + Screen.width + "x" + Screen.height);
	}

	/// <summary>
	/// Should be called by the UI when a command has been entered.
	/// </summary>
	public void onCommand(string cmdToSend=null)
	{
		// When cmdToSend is given, as with console buttons, it replaces whatever is in the input
		// field.
		if (commandsLocked) return;

		string inputCmd = inputText.value;
		if (cmdToSend != null)
		{
			inputCmd = cmdToSend;
		}

		// Blank input returns before history or scrolling change.
		if (inputCmd.Trim() == string.Empty)
			return;
		bufferIndex = -1;
		offsetY = 0;

		string cmd = string.Empty;
		
		for (int i = 0; i < inputCmd.Length; ++i)
		{
			if (allowedChars.IndexOf(inputCmd[i]) != -1)
				cmd += inputCmd[i];
		}
		
		inputCmd = cmd;

		// Reverse, Add and Reverse inserts at the front. For example, [b, a] plus c becomes [c, b,
		// a]. A repeat of the most recent command is not added again.
		if ((commandBuffer.Count == 0) || (commandBuffer[0] != inputCmd))
		{
			commandBuffer.Reverse();
			commandBuffer.Add(inputCmd);
			commandBuffer.Reverse();
		}
		
		inputText.value = string.Empty;
		
		// tokens has at most two parts: the root and the rest unchanged. parArray holds every
		// space-separated word, including the root and empty entries for double spaces. For
		// example, "loglevel  Info" gives rest " Info" and parArray ["loglevel", "", "Info"].
		string[] tokens = inputCmd.Trim(new char[] {' ', '\n', '\t', '\r'}).Split(new char[] {' '}, 2);
		string[] parArray = inputCmd.Trim(new char[] {' ', '\n', '\t', '\r'}).Split(new char[] {' '});
		string rootCmd = string.Empty;
		string par = string.Empty;
		
		if (tokens.Length > 0)
			rootCmd = tokens[0];
		if (tokens.Length > 1)
			par = tokens[1];
		
		// Lookup uses ==, so command names match only with exact case.
		Command tmpcommand = getCommand(rootCmd);
		if (tmpcommand != null)
		{
			// An exception from a command is logged to Unity and reported in the console instead
			// of propagating out of onCommand.
			try
			{
				tmpcommand.commandDelegate(rootCmd, par,parArray);
			}
			catch (System.Exception e)
			{
				Debug.LogError(e.ToString());
				log("[ff0000]ERROR: Command Execution Failed[-]");
			}
		}
		else
			log("[ff0000]ERROR: Command <" + tokens[0] + "> not found[-]");
	}

	/// <summary>
	/// Registers a command
	/// </summary>
	/// <param name="command">Command string to use. Case insensitive.</param>
	/// <param name="cmdDel">Command delegate which'll be called whenever someone enters the command.</param>
	/// <param name="help">Help text which'll be shown when someone enters "help"</param>
	/// <param name="autocompleteOptionsDel">Optional autocomplete delegate to enable command autocompleting. Returns valid first parameters for the command as string array.</param>
	public static void registerCommand(string command, Command.CommandDelegate cmdDel, string help, Command.AutocompleteOptionsDelegate autocompleteOptionsDel = null)
	{
		// Registering an existing name replaces the old entry. The list is re-sorted by name, so
		// help and autocomplete list commands alphabetically.
		Command cmd = getCommand(command);
		if (cmd != null)
			commandsList.Remove(cmd);
		
		commandsList.Add(new Command(command, help, cmdDel, autocompleteOptionsDel));
		commandsList.Sort(delegate(Command a, Command b) {
			return a.name.CompareTo(b.name); });
	}

	public static void registerButton(string label, string commands)
	{
		GameObject	btn;
		ConsoleButton cbtn;

		// Creates a button from the blueprint under the table and re-lays out the table. This
		// needs Self and its references, so it must run after Awake.
		btn = NGUITools.AddChild(Self.buttonsTable.gameObject, Self.consoleButtonBlueprint);
		cbtn = btn.GetComponent<ConsoleButton>();
		cbtn.initialize(label,commands);
		btn.transform.parent = Self.buttonsTable.transform;
		Self.buttonsTable.Reposition();
	}
	
	/// <summary>
	/// Unregisters a command.
	/// </summary>
	/// <param name="command">Command string to unregister.</param>
	public static void unregisterCommand(string command)
	{
		Command cmd = getCommand(command);
		if (cmd != null)
			commandsList.Remove(cmd);
	}
	
	/// <summary>
	/// Gets a command by string.
	/// </summary>
	/// <returns>The command.</returns>
	/// <param name="command">Command string to get.</param>
	public static Command getCommand(string command)
	{
		// Linear search with exact, case-sensitive comparison; returns null when there is no
		// match.
		foreach(Command cmd in commandsList)
		{
			if (cmd.name == command)
				return cmd;
		}
		return null;
	}


	private void drawConsole()
	{
		string str = string.Empty;
		
		int first = Mathf.Max(0, lines.Count - showLines - offsetY);
		for (int i = first; i < lines.Count - offsetY; ++i)
		{
			string line = lines[i];
			
			str = str + line + "\n";
		}

		consoleTextPanel.text = str;
	}
	
	public bool drwaOnlyFirstLine;
	/// <summary>
	/// Prints 10 commands per page. The first inner loop skips the frame in which Enter is still
	/// down, so the same keypress cannot also advance the page. Commands with blank tooltips still
	/// count toward the 10.
	/// </summary>
	IEnumerator helpCoroutine()
	{
		title("Available commands");
		int counter = 0;
		foreach(Command cmd in commandsList)
		{
			if (counter >= 10)
			{
				title("Press Enter to Continue");
				while (Input.GetKeyDown(KeyCode.Return)) { yield return null; }
				while (!Input.GetKeyDown(KeyCode.Return)) { yield return null; }
				counter = 0;
			}

			counter++;

			int tmpCnt = 0;
			if (cmd.helpTooltip.Trim(new char[] {' ', '\t'}) != string.Empty)
			{
				string[] lines1 = cmd.helpTooltip.Split('\n');
				foreach (string line1 in lines1)
				{
					if (tmpCnt == 0)
						log(string.Format("{0,-40}{1,-90}", "[00ff78]" + cmd.name +  "[-]:", line1));
					else
						log(string.Format("{0,-40}{1,-90}", string.Empty, line1));
					tmpCnt++;
				}
			}
		}
	}

	public void commandHelp(string command, string param, string[] parArray)
	{
		StartCoroutine(helpCoroutine());
	}

	public void commandHistory(string command, string param, string[] parArray)
	{
		title("History");

		// History is stored newest first, so it is reversed to print oldest first and then
		// reversed back.
		commandBuffer.Reverse();
		foreach(string cmd in commandBuffer)
		{
			log(cmd);
		}
		commandBuffer.Reverse();
	}


	public void commandSysInfo(string command, string param, string[] parArray)
	{
		systemInfo();
	}

	public void commandClear(string command, string param, string[] parArray)
	{
		clear();
	}

	/// <summary>
	/// Static but uses Self, so it needs an active console instance.
	/// </summary>
	public static void clear()
	{
		lines.Clear();
		Self.offsetY = 0;
		changed = true;
	}

	public void commandTest(string command, string param, string[] parArray)
	{
		title ("CONSOLE LOGLEVEL TEST");

		// Each block lowers or raises the threshold and logs one line per level. The test leaves
		// the threshold at DebugMessage.
		setLogLevel(ConsoleLogLevel.Error);
		error ("ERROR CONSOLE LINE");
		warning("WARNING CONSOLE LINE");
		info("INFO CONSOLE LINE");
		debug("DEBUG CONSOLE LINE");
		log("You should see only ERROR line\n\n");

		setLogLevel(ConsoleLogLevel.Warning);
		error ("ERROR CONSOLE LINE");
		warning("WARNING CONSOLE LINE");
		info("INFO CONSOLE LINE");
		debug("DEBUG CONSOLE LINE");
		log("You should see only ERROR, WARNING line\n\n");

		setLogLevel(ConsoleLogLevel.Info);
		error ("ERROR CONSOLE LINE");
		warning("WARNING CONSOLE LINE");
		info("INFO CONSOLE LINE");
		debug("DEBUG CONSOLE LINE");
		log("You should see only ERROR, WARNING, INFO line\n\n");

		setLogLevel(ConsoleLogLevel.DebugMessage);
		error ("ERROR CONSOLE LINE");
		warning("WARNING CONSOLE LINE");
		info("INFO CONSOLE LINE");
		debug("DEBUG CONSOLE LINE");
		log("You should see ERROR, WARNING, INFO, DEBUG line\n\n");

		log("\nEND OF TEST\n");
	}
	
	public void commandLogLevel(string command, string param, string[] parArray)
	{
		// Without a parameter, this reports the current level. Otherwise the name is compared
		// case-insensitively after trimming spaces and tabs, so "warning" selects index 1.
		if (param.Trim(new char[] {' ', '\t'}) == string.Empty)
		{
			log ("Actual log level: " + llstring[(int)messageThresold] );		
                return;
		}
		
		bool found = false;
		for (int i = 0 ; i < llstring.Length ; ++i)
		{
			if (llstring[i].ToLower() == param.Trim(new char[] {' ', '\t'}).ToLower())
			{
				found = true;
				messageThresold = (ConsoleLogLevel)i;
				log ("Log level set to: " + llstring[i]);
			}
		}
		if (!found)
			error("Loglevel not found");
	}
	
	public void onUpArrow()
	{
		// After a command, bufferIndex is -1, so the first Up shows entry 0, the newest. Further
		// presses move to older entries and stop at the oldest; Down moves back toward entry 0.
		bufferIndex = Mathf.Clamp(bufferIndex+1, 0, commandBuffer.Count-1);
		if (commandBuffer.Count > 0)
			inputText.value = commandBuffer[bufferIndex];
	}
	
	public void onDownArrow()
	{
		bufferIndex = Mathf.Clamp(bufferIndex-1, 0, commandBuffer.Count-1);
		if (commandBuffer.Count > 0)
			inputText.value = commandBuffer[bufferIndex];
	}
	
	private void AutoCompleteButton()
	{
		// The console is cleared first so the candidate list appears on its own.
		clear();

		List<string> allCmds = new List<string>();
		foreach (Command c in commandsList)
		{
			allCmds.Add(c.name);
		}
		
		string input = inputText.value.Trim();
		int firstWord = input.IndexOf(' ');
		// Splits at the first space. For example, "loglevel w" gives the word "loglevel" and the
		// parameters "w"; with no space, the whole input is the word.
		if (firstWord < 0) firstWord = input.Length;
		string firstWordStr = input.Substring(0, firstWord);
		string params_ = string.Empty;
		if (firstWord + 1 < input.Length)
			params_ = input.Substring(firstWord + 1);
		
		string result = AutoComplete(firstWordStr, allCmds.ToArray());
		if (result != null)
		{
			inputText.value = result;
			
			// The result may be only a common prefix. For example, "h" with help and history
			// returns "h", which is not a command, so only the field text is updated. Parameters
			// are completed only once the word is an exact name; if nothing completes, the typed
			// parameters are kept.
			Command cmd = getCommand(result);
			result = null;
			if (cmd != null)
			{
				log ("[00ff00]" + cmd.name + ": " + cmd.helpTooltip);
				if (cmd.autocompleteOptionsDelegate != null)
					result = AutoComplete(params_, cmd.autocompleteOptionsDelegate());
				
				if (result != null)
					inputText.value += " " + result;
				else if (!string.IsNullOrEmpty(params_))
					inputText.value += " " + params_;
			}
		}
	}

	private string AutoComplete(string text, string[] validOptions)
	{
		List<string> foundOptions = new List<string>();
		foreach (string o in validOptions)
		{
			// Matching ignores case, and empty text matches every option.
			if (o.ToLower().StartsWith(text.ToLower()))
				foundOptions.Add(o);
		}
		
		// A unique match is returned without printing anything.
		if (foundOptions.Count == 1)
		{
			return foundOptions[0];
		}
		
		int TAB_REPEAT = 4;
		int PRINT_COLUMNS = 4;
		
		int i = 0;
		string completionStr = "[00ff00]";
		// Candidates fill four columns per printed line. maxLen holds each column's widest entry
		// in pixels, and each entry is padded with spaces up to that width plus four space widths.
		int[] maxLen = new int[TAB_REPEAT];
		int widthTab = CalculateTextWidth(" ");
		foreach (string s in foundOptions)
		{
			int w = CalculateTextWidth(s);
			maxLen[i % TAB_REPEAT] = Mathf.Max(maxLen[i % TAB_REPEAT], w);
			i++;
		}
		i = 0;
		
		log ("[00ff00]" + text + ":");
		foreach (string s in foundOptions)
		{
			completionStr += s;			
			int w = CalculateTextWidth(s);
			for (int wi = w; wi < maxLen[i % TAB_REPEAT] + widthTab * PRINT_COLUMNS; wi += widthTab)
				completionStr += " ";
			
			if (PRINT_COLUMNS == 1 || (i % TAB_REPEAT == TAB_REPEAT - 1))
			{
				log (completionStr);
				completionStr = "[00ff00]";
			}
			i++;
		}
		
		log (completionStr);
		
		// With no match, the header and an empty line are still printed before null is returned.
		if (foundOptions.Count == 0)
			return null;
		
		string common = string.Empty;
		int pos = 0;
		bool end = false;
		// Builds the longest common prefix with case-sensitive character comparison. For example,
		// "history" and "help" give "h".
		while (true)
		{
			if (foundOptions[0].Length <= pos)
				break;
			char c = foundOptions[0][pos];
			foreach (string s in foundOptions)
			{
				if (s.Length <= pos || s[pos] != c)
				{
					end = true;
					break;
				}
			}
			
			if (end) 
				break;
			
			common += c;
			pos++;
		}
		return common;
	}

	private int CalculateTextWidth(string text)
	{
		int w = 0;
		for (int j = 0; j < text.Length; j++)
		{
			// Width is the sum of the glyph advances from the input label's bitmap font, each
			// rounded up, so that label must use a bitmap font.
			w += Mathf.CeilToInt(inputText.label.bitmapFont.bmFont.GetGlyph((int)text[j], true).advance);
		}
		return w;
	}
	
	
	/// <summary>
	/// Starts true so the first open draws whatever was logged earlier.
	/// </summary>
	protected static	bool			changed = true;
}
