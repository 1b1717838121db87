/// <summary>
/// If any other behaviour (say a button) is present on the menu and has to show some text, use this.
/// </summary>
public class XMenuLabel : XMenuTextComponent 
{

}
