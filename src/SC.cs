/*
 * Static references to the menu, pop-up, mode, scroll and other managers and objects, shared
 * program-wide; each stays null until some code assigns it.
 */
using UnityEngine;
public static class SC  {

	public static MenuManager menuManager;
	public static PopUpManager popUpManager;
	public static ModeManager modeManager;
    public static FarbanjeManager farbanjeManager;
    public static StikerManager stikerManager;


    public static Farbanje farbanje;
    public static Jewelovanje jewelovanje;
    public static Stikerovanje stikerovanje;
    
 

    public static ScrollManager scrollManger;

  


}
