using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 为二进制数据资源定义的接口类
/// </summary>
/// <typeparam name="TKey"></typeparam>
public abstract class BinaryDataAsset<TKey>
{
	/// <summary>
	/// 数据标志
	/// </summary>
	public TKey id;

	/// <summary>
	/// 数据序列化
	/// </summary>
	/// <param name="bn"></param>
	public abstract void Serialize(BinaryWriter bn);

	/// <summary>
	/// 数据反序列化
	/// </summary>
	/// <param name="bn"></param>
	public abstract void DeSerialize(BinaryReader bn);
}

public class BinaryDataAssetDict<TKey, TData> where TData : BinaryDataAsset<TKey>, new()
{
	/// <summary>
	/// 索引字典表
	/// </summary>
	Dictionary<TKey, TData> dict = new Dictionary<TKey, TData>();

	/// <summary>
	/// 构造函数
	/// </summary>
	public BinaryDataAssetDict()
	{}

	/// <summary>
	/// 添加数据对象
	/// </summary>
	/// <param name="data"></param>
	public void AddData(TData data)
	{
		// On a duplicate id the first entry is kept and the new one is ignored.
		if (!dict.ContainsKey(data.id))
		{
			dict.Add(data.id, data);
		}
	}

	/// <summary>
	/// 添加或者替换数据对象
	/// </summary>
	/// <param name="data"></param>
	public void AddOrReplace(TData data)
	{
		if (dict.ContainsKey(data.id))
		{
			// On a duplicate id the last entry wins.
			dict[data.id] = data;
		}
		else
		{
			dict.Add(data.id, data);
		}
	}

	/// <summary>
	/// 获取数据对象
	/// </summary>
	/// <param name="key"></param>
	/// <param name="data"></param>
	/// <returns></returns>
	public bool TryGetValue(TKey key, out TData data)
	{
		return dict.TryGetValue(key, out data);
	}

	/// <summary>
	/// 创建文本对象
	/// </summary>
	/// <param name="asset"></param>
	/// <returns></returns>
	public static BinaryDataAssetDict<TKey, TData> CreateFromTextAsset(TextAsset asset)
	{
		BinaryDataAssetDict<TKey, TData> dict = new BinaryDataAssetDict<TKey, TData>();
		dict.LoadFromBuffer(asset.bytes);
		return dict;
	}

	/// <summary>
	/// 从内存中加载字典表
	/// </summary>
	/// <param name="bdata"></param>
	public void LoadFromBuffer(byte[] bdata)
	{
		// The format is an Int32 count followed by that many records. A duplicate id makes Add
		// throw and leaves the table partly filled, since it was already cleared.
		dict.Clear();

		// 解析数据
		MemoryStream ms = new MemoryStream(bdata);
		BinaryReader bn = new BinaryReader(ms);
		// A zero or negative count leaves the table empty. A buffer shorter than the records it
		// declares makes BinaryReader throw.
		int cnt = bn.ReadInt32();
		for (int i = 0; i < cnt; ++i)
		{
			// 降数据反序列化
			TData data = new TData();
			data.DeSerialize(bn);
			dict.Add(data.id, data);
		}
	}

	/// <summary>
	/// 序列化到文件
	/// </summary>
	/// <param name="filename"></param>
	public void SaveToFile(string filename)
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter bn = new BinaryWriter(ms);
		// Writes the same count-then-records format that LoadFromBuffer reads. Records are written
		// in dictionary enumeration order.
		bn.Write(dict.Count);
		foreach (TData data in dict.Values)
		{
			data.Serialize(bn);
		}

		// 写文件
		File.WriteAllBytes(filename, ms.ToArray());
	}

	/// <summary>
	/// 获取全部的数据对象
	/// </summary>
	public ICollection<TData> Values
	{
		get
		{
			// This is a live view, not a copy. Later adds show through it.
			return dict.Values;
		}
	}

	/// <summary>
	/// 获取全部的索引
	/// </summary>
	public ICollection<TKey> Keys
	{
		get
		{
			return dict.Keys;
		}
	}
}
