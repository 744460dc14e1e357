/*
 * Holds one horizontal drag entry: an index byte, a button color and button text.
 */
using System;

public struct ActDragHorizontal
{
	public Byte Index;
	public Int32 buttonColor;
    public String buttonTxt;

	public ActDragHorizontal(Boolean bol)
	{
		Index = 0;
		buttonColor = 0;
        buttonTxt = string.Empty;
	}
}
