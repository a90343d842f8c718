// A parameterless notice from ServerGUIBridge to its listeners (not System.EventHandler).
public delegate void EventHandler();
