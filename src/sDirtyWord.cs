/*
 * Holds one sensitive word entry: its ID, the word and a kind.
 */
using System;

[Serializable]
public struct sDirtyWord
{
	public UInt16				ID;		// 敏感词编号
	public String				DirtyWord;		// 敏感词
	public Byte				Kind;		// 类型

	public sDirtyWord( Boolean flag )
	{
		ID = 0;
		DirtyWord = String.Empty;
		Kind = 0;
	}
}
