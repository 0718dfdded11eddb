public enum UISortingLayer {
	Default = 0,
	WidgetUnderPopup = 100,
	Popup = 200,
	WidgetOverPopup = 300,
	Overlay = 400, // Fullscreen graphic over UI
	Alert = 500,
	SuperImportant = 600,
	DEBUG = 700,
	
}
