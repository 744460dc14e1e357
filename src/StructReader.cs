/*
 * Decodes binary table buffers into arrays of game data records. Each Reads...Array method wraps a
 * byte buffer in a MemoryStream and BinaryReader, reads a signed 32-bit record count, and
 * allocates that many elements. It then fills each element in place by passing it by ref to a
 * per-record reader, and throws if any bytes are left over. The per-record readers take fields in
 * a fixed order using BinaryReader's little-endian primitives, and delegate nested fixed-size
 * blocks to the small sub-record readers at the end of the class. Strings are stored as a UInt16
 * byte count followed by that many UTF-16 little-endian bytes. The order and width of every read
 * is the data format itself, so any change must match the bytes exactly.
 */
using System.IO;
using System.Text;
using MyIails;

public class StructReader
{
	/// <summary>
	/// The constructor has nothing to set because the class has no fields. Every reader in the
	/// class is static, so callers use them without creating an instance.
	/// </summary>
	public StructReader()
	{
	}

	/// <summary>
	/// Fills one event record in place from the reader's current position and leaves the reader
	/// just past it. Records carry no length or marker, so callers must call this once per record,
	/// in order. If it reads one byte too many or too few, every record after it is misread.
	/// </summary>
	public static void ReadsEventStorage(BinaryReader br, ref sEventStorage sd)
	{
		// An event record is 7568 bytes: an 8-byte header (an Int32 id and four single bytes), 20
		// operations of 6 bytes, then two blocks of 30 value rows of 124 bytes each. That is 8 +
		// 120 + 3720 + 3720.
		sd.EventID = br.ReadInt32();
		sd.TriggerType = br.ReadByte();
		// The three count bytes are only stored. The loops below read every fixed slot no matter
		// what these bytes say, so a record with one used operation takes the same space as one
		// with twenty.
		sd.OperationNum = br.ReadByte();
		sd.CondNum = br.ReadByte();
		sd.ProcessNum = br.ReadByte();
		// A new 20-element array is allocated on every call and replaces whatever the element held
		// before. The 20 is a layout constant and is not read from the data.
		sd.OperationAy = new sEventOperation[20];

		for (int i = 0; i < 20; i++)
		{
			// Passing the array element by ref fills it in place. This only works if
			// sEventOperation is a value type: a new array of a reference type holds nulls, and
			// the field writes in the callee would throw.
			ReadsEventOperation(br, ref sd.OperationAy[i]);
		}

		// Condition rows and mix-process rows use the same 31-Int32 row reader, so each of the two
		// blocks takes 30 × 124 = 3720 bytes.
		sd.ConditionAy = new sEventValue[30];

		for (int i = 0; i < 30; i++)
		{
			ReadsEventValue(br, ref sd.ConditionAy[i]);
		}

		sd.MixProcessAy = new sEventValue[30];

		for (int i = 0; i < 30; i++)
		{
			ReadsEventValue(br, ref sd.MixProcessAy[i]);
		}
	}

	/// <summary>
	/// Decodes a whole event table. The buffer must hold exactly an Int32 count followed by that
	/// many 7568-byte records, so two records need 4 + 2 × 7568 = 15140 bytes. A null buffer fails
	/// in the MemoryStream constructor. A buffer too short for the count or for a record fails with
	/// EndOfStreamException from the primitive reads. Surplus bytes fail the position check. The
	/// method never returns null.
	/// </summary>
	public static sEventStorage[] ReadsEventStorageArray(byte[] tdata)
	{
		// The null is only a placeholder. Either the count read below assigns a real array, or an
		// exception leaves the method before the return.
		sEventStorage[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			// The encoding argument only affects BinaryReader's char and string methods, and no
			// reader in this class calls them. Every string here is decoded by hand from raw
			// bytes.
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				// The count is a signed little-endian Int32. A negative value makes the array
				// allocation throw OverflowException. A count of zero gives an empty array, and
				// the buffer must then be exactly these 4 bytes to pass the trailing check.
				int length = br.ReadInt32();
				tArray = new sEventStorage[length];

				for (int i = 0; i < length; i++)
				{
					// Records are read straight into their array slots in file order, with nothing
					// between them. The record reader's byte consumption alone decides where the
					// next record starts.
					ReadsEventStorage(br, ref tArray[i]);
				}

				// After all counted records, the stream must sit exactly at its end. Leftover
				// bytes mean the count or the record layout disagrees with the data. The exception
				// message names the record type so the failing table can be identified.
				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sEventStorage error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsMapBlockType(BinaryReader br, ref sMapBlockType sd)
	{
		// A map block is a fixed 8-byte record: UInt16, four single bytes, UInt16. The read order
		// here is the byte order in the data.
		sd.BlockNo = br.ReadUInt16();
		sd.Type = br.ReadByte();
		sd.PrefabKind = br.ReadByte();
		sd.RotateY = br.ReadByte();
		sd.MapNo = br.ReadByte();
		sd.MapRotateY = br.ReadUInt16();
	}

	/// <summary>
	/// Uses the same count-then-records frame as the event table. Three map blocks make a 4 + 3 × 8
	/// = 28-byte buffer, and any other length for that count throws.
	/// </summary>
	public static sMapBlockType[] ReadsMapBlockTypeArray(byte[] tdata)
	{
		sMapBlockType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sMapBlockType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsMapBlockType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sMapBlockType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsSceneObjType(BinaryReader br, ref sSceneObjType sd)
	{
		// A scene object is 47 bytes: 9 bytes of id, name number, prefab and kind, then three
		// 12-byte transforms of three Int32 each, then two trailing single bytes.
		sd.ID = br.ReadUInt16();
		sd.NameNo = br.ReadUInt32();
		sd.PrefabID = br.ReadUInt16();
		sd.Kind = br.ReadByte();
		// There are always exactly three transform entries. The count comes from this layout, not
		// from the data.
		sd.TransformData = new sTransformData[3];

		for (int i = 0; i < 3; i++)
		{
			ReadsTransformData(br, ref sd.TransformData[i]);
		}

		sd.ColliderType = br.ReadByte();
		sd.Layer = br.ReadByte();
	}

	/// <summary>
	/// A table of n scene objects must be exactly 4 + 47n bytes, for example 51 bytes for one
	/// object.
	/// </summary>
	public static sSceneObjType[] ReadsSceneObjTypeArray(byte[] tdata)
	{
		sSceneObjType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sSceneObjType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsSceneObjType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sSceneObjType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsServer(BinaryReader br, ref sServer sd)
	{
		// A server record has variable length: 3 fixed bytes, then two strings, each a UInt16 byte
		// count followed by that many UTF-16 little-endian bytes. A record therefore takes 7 bytes
		// plus its text bytes.
		sd.ID = br.ReadUInt16();
		sd.Kind = br.ReadByte();
		// The prefix counts bytes, not characters: a three-character name is stored as a prefix of
		// 6 followed by 6 bytes. A zero prefix reads no bytes and gives an empty string.
		int length = br.ReadUInt16();
		// At the end of the stream, ReadBytes returns fewer bytes than requested instead of
		// throwing, so a cut-off string is decoded from whatever bytes remain.
		var temps = br.ReadBytes(length);
		sd.Name = System.Text.Encoding.Unicode.GetString(temps);
		// The same local variable is reused for the second prefix. Name must be read before IP
		// because that is their order in the data.
		length = br.ReadUInt16();
		temps = br.ReadBytes(length);
		sd.IP = System.Text.Encoding.Unicode.GetString(temps);
	}

	/// <summary>
	/// Server records vary in size, so the buffer length cannot be checked from the count alone.
	/// Only the final position check confirms that the strings used up the buffer exactly.
	/// </summary>
	public static sServer[] ReadsServerArray(byte[] tdata)
	{
		sServer[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sServer[length];

				for (int i = 0; i < length; i++)
				{
					ReadsServer(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sServer error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsLoadText(BinaryReader br, ref sLoadText sd)
	{
		// A load-text record is a UInt32 id followed by one length-prefixed UTF-16 text, so 4 + 2
		// + text bytes. The text "OK" takes 4 + 2 + 4 = 10 bytes.
		sd.stringID = br.ReadUInt32();
		int length = br.ReadUInt16();
		var temps = br.ReadBytes(length);
		sd.Text = System.Text.Encoding.Unicode.GetString(temps);
	}

	/// <summary>
	/// The text table is parsed one record after another from the count. A wrong prefix inside one
	/// record shifts every later record, which usually ends in EndOfStreamException or the
	/// trailing-bytes exception.
	/// </summary>
	public static sLoadText[] ReadsLoadTextArray(byte[] tdata)
	{
		sLoadText[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sLoadText[length];

				for (int i = 0; i < length; i++)
				{
					ReadsLoadText(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sLoadText error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsSceneType(BinaryReader br, ref sSceneType sd)
	{
		// A scene type is 40 bytes: 14 bytes of header fields, four UInt32 info values, then five
		// UInt16 fields.
		sd.ID = br.ReadUInt16();
		sd.NameNo = br.ReadUInt32();
		// Casting the byte to ESceneKind does no range check. Any value from 0 to 255 is stored,
		// whether or not the enum names it.
		sd.Kind = (ESceneKind)br.ReadByte();
		sd.MeshKind = br.ReadByte();
		sd.TextureKind = br.ReadByte();
		sd.CityNo = br.ReadUInt16();
		sd.portalIndex = br.ReadUInt16();
		sd.TerrainNo = br.ReadByte();
		// Info always has four UInt32 slots (16 bytes), however many are in use.
		sd.InfoAy = new uint[4];

		for (int i = 0; i < 4; i++)
		{
			sd.InfoAy[i] = br.ReadUInt32();
		}

		sd.MusicNo = br.ReadUInt16();
		sd.BattleMusicNo = br.ReadUInt16();
		sd.CheckNo = br.ReadUInt16();
		sd.BigMapID = br.ReadUInt16();
		sd.Prize = br.ReadUInt16();
	}

	/// <summary>
	/// Scene types are fixed 40-byte records, so a table of ten scenes is 4 + 400 = 404 bytes.
	/// </summary>
	public static sSceneType[] ReadsSceneTypeArray(byte[] tdata)
	{
		sSceneType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sSceneType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsSceneType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sSceneType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsSceneLimit(BinaryReader br, ref sSceneLimit sd)
	{
		// A scene limit is 21 bytes: UInt32 id, two UInt16, a byte, a UInt32, three bytes, two
		// UInt16 and a final byte.
		sd.ID = br.ReadUInt32();
		sd.LimitLv = br.ReadUInt16();
		sd.LimitFlag = br.ReadUInt16();
		sd.PlayShow = br.ReadByte();
		sd.LimitValue = br.ReadUInt32();
		sd.CopyPeopleNum = br.ReadByte();
		sd.CopySceneNum = br.ReadByte();
		sd.ModelKind = br.ReadByte();
		sd.Model1 = br.ReadUInt16();
		sd.Model2 = br.ReadUInt16();
		sd.UseLightMove = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 21 × count. For two records that is 46 bytes.
	/// </summary>
	public static sSceneLimit[] ReadsSceneLimitArray(byte[] tdata)
	{
		sSceneLimit[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sSceneLimit[length];

				for (int i = 0; i < length; i++)
				{
					ReadsSceneLimit(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sSceneLimit error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsWarriorType(BinaryReader br, ref sWarriorType sd)
	{
		// A warrior record is 133 bytes. Its sub-blocks are three UInt16 evolution modules, three
		// 10-byte property groups of five UInt16 each, five skill arrays of two or three UInt16,
		// six UInt16 ties and four Int32 talk values.
		sd.ID = br.ReadUInt16();
		sd.Group = br.ReadUInt16();
		sd.Nation = br.ReadByte();
		sd.Idea = br.ReadByte();
		sd.Sex = br.ReadByte();
		sd.JobKind = br.ReadByte();
		sd.Title = br.ReadUInt32();
		sd.Name = br.ReadUInt32();
		sd.Rarity = br.ReadByte();
		sd.Arms = br.ReadByte();
		sd.Job = br.ReadByte();
		sd.EvoModule = new ushort[3];

		for (int i = 0; i < 3; i++)
		{
			sd.EvoModule[i] = br.ReadUInt16();
		}

		sd.EvoEffect = br.ReadUInt16();
		sd.Skeleton = br.ReadUInt16();
		sd.Character = br.ReadByte();
		// BaseProp and GrowProp are filled in place through ref and sit next to each other.
		// TransProp, the third property block, comes much later after EvoName, so the three blocks
		// are not contiguous in the data.
		ReadsProperty(br, ref sd.BaseProp);
		ReadsProperty(br, ref sd.GrowProp);
		sd.GrowKind = br.ReadUInt16();
		sd.Rank = br.ReadByte();
		sd.HireItem = br.ReadUInt16();
		// The skill arrays alternate with rate bytes: 2 base skills, then three groups of 3
		// skills, each group followed by one rate byte. That is 4 + 3 × 7 = 25 bytes in all.
		sd.SkillAy = new ushort[2];

		for (int i = 0; i < 2; i++)
		{
			sd.SkillAy[i] = br.ReadUInt16();
		}

		sd.SkillAy_1 = new ushort[3];

		for (int i = 0; i < 3; i++)
		{
			sd.SkillAy_1[i] = br.ReadUInt16();
		}

		sd.SkillRate_1 = br.ReadByte();
		sd.SkillAy_2 = new ushort[3];

		for (int i = 0; i < 3; i++)
		{
			sd.SkillAy_2[i] = br.ReadUInt16();
		}

		sd.SkillRate_2 = br.ReadByte();
		sd.SkillAy_3 = new ushort[3];

		for (int i = 0; i < 3; i++)
		{
			sd.SkillAy_3[i] = br.ReadUInt16();
		}

		sd.SkillRate_3 = br.ReadByte();
		sd.Biography = br.ReadUInt32();
		sd.Ties = new ushort[6];

		for (int i = 0; i < 6; i++)
		{
			sd.Ties[i] = br.ReadUInt16();
		}

		sd.EvoName = br.ReadUInt32();
		ReadsProperty(br, ref sd.TransProp);
		sd.EncyclopediaId = br.ReadUInt16();
		sd.SourceId = br.ReadByte();
		// TalkInfo is read as signed Int32, while most neighbouring numbers are unsigned. Each
		// value still takes 4 bytes; only the interpretation differs.
		sd.TalkInfo = new int[4];

		for (int i = 0; i < 4; i++)
		{
			sd.TalkInfo[i] = br.ReadInt32();
		}

		sd.ScrapID = br.ReadUInt16();
		sd.Weapon = br.ReadUInt16();
	}

	/// <summary>
	/// Warrior records are a fixed 133 bytes, so a table of 100 warriors is 4 + 13300 = 13304
	/// bytes.
	/// </summary>
	public static sWarriorType[] ReadsWarriorTypeArray(byte[] tdata)
	{
		sWarriorType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sWarriorType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsWarriorType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sWarriorType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsRandomPageType(BinaryReader br, ref sRandomPageType sd)
	{
		// A random-page record is 101 bytes: one id byte and 100 raw data bytes.
		sd.ID = br.ReadByte();
		// The 100 bytes are read one at a time into a new array. Each ReadByte throws at end of
		// stream, unlike ReadBytes, which would return short.
		sd.Data = new byte[100];

		for (int i = 0; i < 100; i++)
		{
			sd.Data[i] = br.ReadByte();
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 101 × count. One page is 105 bytes.
	/// </summary>
	public static sRandomPageType[] ReadsRandomPageTypeArray(byte[] tdata)
	{
		sRandomPageType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sRandomPageType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsRandomPageType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sRandomPageType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsSkillType(BinaryReader br, ref sSkillType sd)
	{
		// A skill record is 67 bytes: a UInt16 id and four UInt32 fields, ten single-byte
		// settings, then mixed fields around five 3-byte light entries, two UInt32 sources and
		// three closing fields.
		sd.ID = br.ReadUInt16();
		sd.Name = br.ReadUInt32();
		sd.Info = br.ReadUInt32();
		sd.MaxInfo = br.ReadUInt32();
		sd.RangeInfo = br.ReadUInt32();
		sd.Rank = br.ReadByte();
		sd.Kind = br.ReadByte();
		sd.DamageType = br.ReadByte();
		sd.UseType = br.ReadByte();
		sd.TargetType = br.ReadByte();
		sd.Target = br.ReadByte();
		sd.Range = br.ReadByte();
		sd.Order = br.ReadByte();
		sd.UniteRate = br.ReadByte();
		sd.HitRate = br.ReadByte();
		sd.SpExpend = br.ReadUInt16();
		sd.CountDown = br.ReadByte();
		sd.AniID = br.ReadUInt16();
		sd.Place = br.ReadByte();
		sd.MoveKind = br.ReadByte();
		// All five light slots are always read. Each is a UInt16 id plus a byte, 15 bytes
		// together.
		sd.SkillLights = new sSkillLight[5];

		for (int i = 0; i < 5; i++)
		{
			ReadsSkillLight(br, ref sd.SkillLights[i]);
		}

		sd.CamEffect = br.ReadByte();
		sd.CameMove = br.ReadByte();
		sd.Icon = br.ReadUInt16();
		sd.Source = new uint[2];

		for (int i = 0; i < 2; i++)
		{
			sd.Source[i] = br.ReadUInt32();
		}

		sd.EffectID = br.ReadUInt16();
		sd.InheritRate = br.ReadByte();
		sd.CheckNo = br.ReadUInt16();
	}

	/// <summary>
	/// Skill records are 67 bytes, so four skills take 4 + 268 = 272 bytes.
	/// </summary>
	public static sSkillType[] ReadsSkillTypeArray(byte[] tdata)
	{
		sSkillType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sSkillType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsSkillType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sSkillType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsShareEffect(BinaryReader br, ref sShareEffect sd)
	{
		// A shared effect is 46 bytes: a UInt16 id and four 11-byte columns, each a byte id
		// followed by five UInt16 values.
		sd.ID = br.ReadUInt16();
		sd.Column = new sEffectColumn[4];

		for (int i = 0; i < 4; i++)
		{
			ReadsEffectColumn(br, ref sd.Column[i]);
		}
	}

	/// <summary>
	/// The buffer is 4 + 46 × count bytes. One shared effect is 50 bytes.
	/// </summary>
	public static sShareEffect[] ReadsShareEffectArray(byte[] tdata)
	{
		sShareEffect[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sShareEffect[length];

				for (int i = 0; i < length; i++)
				{
					ReadsShareEffect(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sShareEffect error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsItemType(BinaryReader br, ref sItemType sd)
	{
		// An item record is 77 bytes. Its nested blocks are two 5-byte base values (byte kind,
		// UInt16 upper, UInt16 lower), four 3-byte added attributes, one 3-byte feature and three
		// UInt32 sources.
		sd.ID = br.ReadUInt16();
		sd.Name = br.ReadUInt32();
		sd.KindNo = br.ReadUInt32();
		sd.Kind = br.ReadByte();
		sd.ColorLv = br.ReadByte();
		sd.LimitLV = br.ReadUInt16();
		sd.MosaicNum = br.ReadByte();
		sd.NumStack = br.ReadByte();
		sd.BaseValueAy = new sBaseValue[2];

		for (int i = 0; i < 2; i++)
		{
			ReadsBaseValue(br, ref sd.BaseValueAy[i]);
		}

		sd.AddAttrAy = new sAddAttr[4];

		for (int i = 0; i < 4; i++)
		{
			ReadsAddAttr(br, ref sd.AddAttrAy[i]);
		}

		// The single feature is read by ReadsFeatures. It has the same byte-plus-UInt16 shape as
		// ReadsAddAttr but fills a different type.
		ReadsFeatures(br, ref sd.Feature);
		sd.RandomNum = br.ReadUInt16();
		sd.Speed = br.ReadUInt16();
		sd.Source = new uint[3];

		for (int i = 0; i < 3; i++)
		{
			sd.Source[i] = br.ReadUInt32();
		}

		sd.SetOfEquip = br.ReadUInt16();
		sd.WeaponKind = br.ReadUInt16();
		sd.SellMoney = br.ReadUInt32();
		sd.PicNo = br.ReadUInt16();
		sd.SimpleExlpainNo = br.ReadUInt32();
		sd.ExplainNo = br.ReadUInt32();
		sd.BitAy = br.ReadUInt16();
	}

	/// <summary>
	/// Item records are a fixed 77 bytes, so a table of three items is 4 + 231 = 235 bytes.
	/// </summary>
	public static sItemType[] ReadsItemTypeArray(byte[] tdata)
	{
		sItemType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sItemType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsItemType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sItemType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsPrizeType(BinaryReader br, ref sPrizeType sd)
	{
		// A prize record is 123 bytes: a UInt16 id, one byte, and 20 reward slots of a UInt16 item
		// id and a UInt32 amount (6 bytes each).
		sd.ID = br.ReadUInt16();
		sd.NeedField = br.ReadByte();
		// All 20 reward slots are always read, because no count field in the record limits them.
		sd.Reward = new sPrizeReward[20];

		for (int i = 0; i < 20; i++)
		{
			ReadsPrizeReward(br, ref sd.Reward[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 123 × count.
	/// </summary>
	public static sPrizeType[] ReadsPrizeTypeArray(byte[] tdata)
	{
		sPrizeType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sPrizeType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsPrizeType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sPrizeType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsTalk(BinaryReader br, ref sTalk sd)
	{
		// A talk record is 964 bytes: a UInt32 id and 30 speech entries of 32 bytes. Each entry is
		// four single-byte fields and seven UInt32 text ids.
		sd.ID = br.ReadUInt32();
		// All thirty entries are always read, so a talk with a single line still takes 30 × 32 =
		// 960 bytes of entries.
		sd.Speak = new sSpeak[30];

		for (int i = 0; i < 30; i++)
		{
			ReadsSpeak(br, ref sd.Speak[i]);
		}
	}

	/// <summary>
	/// Two talks need 4 + 1928 = 1932 bytes.
	/// </summary>
	public static sTalk[] ReadsTalkArray(byte[] tdata)
	{
		sTalk[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sTalk[length];

				for (int i = 0; i < length; i++)
				{
					ReadsTalk(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sTalk error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsNpcBasic(BinaryReader br, ref sNpcBasic sd)
	{
		// An NPC basic record is 42 flat bytes. Radius, Height and the three Speak offsets are
		// signed Int32; the other fields are unsigned or single bytes.
		sd.NpcID = br.ReadUInt16();
		sd.NpcNameNo = br.ReadUInt32();
		sd.NpcTitle = br.ReadUInt32();
		sd.ActGroup = br.ReadUInt16();
		sd.ModelAppear = br.ReadUInt16();
		sd.ModelSize = br.ReadUInt16();
		sd.WalkSpeed = br.ReadByte();
		sd.Radius = br.ReadInt32();
		sd.Height = br.ReadInt32();
		sd.HideLevel = br.ReadByte();
		sd.EffectID = br.ReadUInt16();
		sd.SpeakHorizontal = br.ReadInt32();
		sd.SpeakVertical = br.ReadInt32();
		sd.SpeakRotate = br.ReadInt32();
		sd.EffectPos = br.ReadByte();
		sd.Rank = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 42 × count.
	/// </summary>
	public static sNpcBasic[] ReadsNpcBasicArray(byte[] tdata)
	{
		sNpcBasic[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sNpcBasic[length];

				for (int i = 0; i < length; i++)
				{
					ReadsNpcBasic(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sNpcBasic error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsClientGrow(BinaryReader br, ref sClientGrow sd)
	{
		// A client grow record is 257 bytes: 55 bytes of fields (including two 8-byte positions),
		// ten 20-byte visibility entries, then a final UInt16.
		sd.SceneIndex = br.ReadUInt16();
		sd.NpcGrowKind = br.ReadByte();
		sd.NpcID = br.ReadUInt16();
		sd.Version = br.ReadByte();
		sd.Nation = br.ReadByte();
		sd.Open = br.ReadByte();
		// EventID is read as a signed Int32 here, while ReadsClientDevice reads its EventID as
		// UInt32. Both take 4 bytes.
		sd.EventID = br.ReadInt32();
		sd.SceneID = br.ReadUInt16();
		ReadsPosition(br, ref sd.InitPos);
		ReadsPosition(br, ref sd.EndingPos);
		sd.FaceDirection = br.ReadUInt16();
		sd.MapShowMode = br.ReadByte();
		// The mode byte is cast to ENpcMode without any check, so values outside the enum are kept
		// unchanged.
		sd.NpcMode = (ENpcMode)br.ReadByte();
		sd.BattleMode = br.ReadByte();
		sd.ChaseRange = br.ReadUInt16();
		sd.NpcNameID = br.ReadUInt32();
		sd.NpcTitleID = br.ReadUInt32();
		sd.ScalePercent = br.ReadUInt16();
		sd.SpeakMode = br.ReadByte();
		sd.SpeakContentID = br.ReadUInt32();
		sd.SimpleBattleID = br.ReadUInt16();
		sd.IdlePlay = br.ReadByte();
		// All ten visibility entries are always read. Each is an 8-byte position and six UInt16
		// flag fields, 200 bytes in total.
		sd.SeeFlagAy = new sSeeFlag[10];

		for (int i = 0; i < 10; i++)
		{
			ReadsSeeFlag(br, ref sd.SeeFlagAy[i]);
		}

		sd.FollowBossIndex = br.ReadUInt16();
	}

	/// <summary>
	/// Client grow records are 257 bytes, so a table of two records is 518 bytes.
	/// </summary>
	public static sClientGrow[] ReadsClientGrowArray(byte[] tdata)
	{
		sClientGrow[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sClientGrow[length];

				for (int i = 0; i < length; i++)
				{
					ReadsClientGrow(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sClientGrow error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsSimpleAppearanceData(BinaryReader br, ref sSimpleAppearanceData sd)
	{
		// An appearance record is 24 bytes. Three of its bytes are cast to EModelCombine, EGender
		// and EWeapon without range checks.
		sd.ID = br.ReadUInt16();
		sd.NPCKind = (EModelCombine)br.ReadByte();
		sd.gender = (EGender)br.ReadByte();
		sd.bodyId = br.ReadUInt16();
		sd.bodyMaterial = br.ReadByte();
		sd.hairId = br.ReadByte();
		sd.hairMaterial = br.ReadByte();
		sd.faceId = br.ReadByte();
		sd.faceMaterial = br.ReadByte();
		sd.weaponKind = (EWeapon)br.ReadByte();
		sd.weaponId = br.ReadUInt16();
		sd.weaponMaterial = br.ReadUInt16();
		sd.HeadIcon = br.ReadUInt16();
		sd.VoiceId = br.ReadUInt16();
		sd.SlayVoiceId = br.ReadUInt16();
		sd.WeaponRange = br.ReadByte();
		sd.BodyPatch = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 24 × count.
	/// </summary>
	public static sSimpleAppearanceData[] ReadsSimpleAppearanceDataArray(byte[] tdata)
	{
		sSimpleAppearanceData[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sSimpleAppearanceData[length];

				for (int i = 0; i < length; i++)
				{
					ReadsSimpleAppearanceData(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sSimpleAppearanceData error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsBattleStageType(BinaryReader br, ref sBattleStageType sd)
	{
		// A battle stage is 263 bytes: a 29-byte header, then nine 26-byte NPC entries. Each entry
		// is two UInt16, five UInt32 and a final UInt16.
		sd.ID = br.ReadUInt16();
		sd.Kind = br.ReadByte();
		sd.Prompt = br.ReadByte();
		sd.NameNo = br.ReadUInt32();
		sd.MeshKind = br.ReadByte();
		sd.GroundKind = br.ReadByte();
		sd.TextureKind = br.ReadByte();
		sd.BtlTerrain = br.ReadByte();
		sd.AI = br.ReadUInt16();
		sd.WinNo = br.ReadUInt32();
		sd.LoseNo = br.ReadUInt32();
		sd.Team = br.ReadByte();
		sd.LinkID = br.ReadUInt16();
		sd.EventID = br.ReadUInt32();
		// All nine NPC slots are always read: 9 × 26 = 234 bytes.
		sd.NpcAy = new sStageNpc[9];

		for (int i = 0; i < 9; i++)
		{
			ReadsStageNpc(br, ref sd.NpcAy[i]);
		}
	}

	/// <summary>
	/// A table with a single stage is 4 + 263 = 267 bytes.
	/// </summary>
	public static sBattleStageType[] ReadsBattleStageTypeArray(byte[] tdata)
	{
		sBattleStageType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sBattleStageType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsBattleStageType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sBattleStageType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsPortalStorage(BinaryReader br, ref sPortalStorage sd)
	{
		// A portal record is 30 bytes. It has two groups of scene and coordinates (UInt16 scene,
		// Int32 X, Int32 Y), with the kind byte before the first group. These are followed by a
		// UInt32 direction, a byte and a UInt16.
		sd.ID = br.ReadUInt16();
		sd.portalkind = (EPortalKind)br.ReadByte();
		sd.SceneID = br.ReadUInt16();
		sd.X = br.ReadInt32();
		sd.Y = br.ReadInt32();
		sd.SceneID_2 = br.ReadUInt16();
		sd.X_2 = br.ReadInt32();
		sd.Y_2 = br.ReadInt32();
		sd.Facedirection = br.ReadUInt32();
		sd.SearchKind = br.ReadByte();
		sd.SceneIndex = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 30 × count.
	/// </summary>
	public static sPortalStorage[] ReadsPortalStorageArray(byte[] tdata)
	{
		sPortalStorage[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sPortalStorage[length];

				for (int i = 0; i < length; i++)
				{
					ReadsPortalStorage(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sPortalStorage error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsTranferTableStorage(BinaryReader br, ref sTranferTableStorage sd)
	{
		// A transfer-table record is 202 bytes: a UInt16 id and a row of exactly 100 UInt16
		// values.
		sd.ID = br.ReadUInt16();
		sd.mRow = new ushort[100];

		for (int i = 0; i < 100; i++)
		{
			sd.mRow[i] = br.ReadUInt16();
		}
	}

	/// <summary>
	/// Ten rows need 4 + 2020 = 2024 bytes.
	/// </summary>
	public static sTranferTableStorage[] ReadsTranferTableStorageArray(byte[] tdata)
	{
		sTranferTableStorage[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sTranferTableStorage[length];

				for (int i = 0; i < length; i++)
				{
					ReadsTranferTableStorage(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sTranferTableStorage error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsFloor(BinaryReader br, ref sFloor sd)
	{
		// A floor record is 36 bytes. LT and RB are two Int32 each, read by ReadsPosition, so the
		// two corners take 16 bytes.
		sd.SceneID = br.ReadUInt16();
		sd.SceneIndex = br.ReadUInt16();
		sd.appearanceID = br.ReadUInt16();
		sd.version = br.ReadByte();
		sd.nation = br.ReadByte();
		sd.Open = br.ReadByte();
		sd.EventID = br.ReadUInt32();
		ReadsPosition(br, ref sd.LT);
		ReadsPosition(br, ref sd.RB);
		// The byte is cast to EFloorMapKind with no validation.
		sd.MapShowKind = (EFloorMapKind)br.ReadByte();
		sd.NameID = br.ReadUInt32();
		sd.isTrigger = br.ReadByte();
		sd.defaultVisible= br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 36 × count.
	/// </summary>
	public static sFloor[] ReadsFloorArray(byte[] tdata)
	{
		sFloor[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sFloor[length];

				for (int i = 0; i < length; i++)
				{
					ReadsFloor(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sFloor error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsMissionStorage(BinaryReader br, ref sMissionStorage sd)
	{
		// A mission record is 2369 bytes: a 21-byte condition, an Int32 step count, 20 step slots,
		// an Int32 prize count, then 20 prize slots of 7 bytes (UInt16 item, UInt32 amount, byte
		// kind).
		ReadsMissionCondition(br, ref sd.conditionData);
		// StepCount is stored but does not limit the loop. All 20 step slots are read every time.
		sd.StepCount = br.ReadInt32();
		// Each step slot is a 16-byte step header, a 4-byte count and five 18-byte path-find
		// entries, so 110 bytes per step.
		sd.StepAy = new sMissionStepStorage[20];

		for (int i = 0; i < 20; i++)
		{
			ReadsMissionStepStorage(br, ref sd.StepAy[i]);
		}

		// PrizeCount does not limit the prize reads either. All 20 × 7 = 140 prize bytes follow
		// it.
		sd.PrizeCount = br.ReadInt32();
		sd.PrizeAy = new sMissionPrize[20];

		for (int i = 0; i < 20; i++)
		{
			ReadsMissionPrize(br, ref sd.PrizeAy[i]);
		}
	}

	/// <summary>
	/// A mission record is 21 + 4 + 2200 + 4 + 140 = 2369 bytes, so the table is 4 + 2369 × count
	/// bytes.
	/// </summary>
	public static sMissionStorage[] ReadsMissionStorageArray(byte[] tdata)
	{
		sMissionStorage[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sMissionStorage[length];

				for (int i = 0; i < length; i++)
				{
					ReadsMissionStorage(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sMissionStorage error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsChapterBase(BinaryReader br, ref sChapterBase sd)
	{
		// A chapter base is 12 bytes: a UInt32 id, three bytes, a UInt32 name number, and a byte
		// cast to EChapterBaseDifficult without a check.
		sd.ID = br.ReadUInt32();
		sd.Rank = br.ReadByte();
		sd.Chapter = br.ReadByte();
		sd.Stage = br.ReadByte();
		sd.Name = br.ReadUInt32();
		sd.Difficult = (EChapterBaseDifficult)br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 12 × count.
	/// </summary>
	public static sChapterBase[] ReadsChapterBaseArray(byte[] tdata)
	{
		sChapterBase[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sChapterBase[length];

				for (int i = 0; i < length; i++)
				{
					ReadsChapterBase(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sChapterBase error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsChapterStage(BinaryReader br, ref sChapterStage sd)
	{
		// A chapter stage is 41 bytes. It includes three enum casts from single bytes (type, kind
		// and special limit), none range-checked.
		sd.ID = br.ReadUInt32();
		sd.StageName = br.ReadUInt32();
		sd.Type = (EChapterBaselType)br.ReadByte();
		sd.Kind = (EChapterBaseKind)br.ReadByte();
		sd.Power = br.ReadByte();
		sd.BattleNumber = br.ReadUInt16();
		sd.StageIcon = br.ReadUInt16();
		sd.PrizedID = br.ReadUInt16();
		sd.Level = br.ReadUInt16();
		sd.Challenge = br.ReadUInt16();
		sd.ChallengeTime = br.ReadByte();
		sd.SpecialStintKind = (ESpecialStintKind)br.ReadByte();
		sd.SpecialStintValue = br.ReadByte();
		sd.StageOpenFlag = br.ReadUInt16();
		sd.PassFlag = br.ReadUInt16();
		// The star data is stored as pairs: a UInt16 flag then a UInt32 name for two stars, then
		// the same pair for three stars.
		sd.TwoStarFlag = br.ReadUInt16();
		sd.TwoStarName = br.ReadUInt32();
		sd.ThreeStarFlag = br.ReadUInt16();
		sd.ThreeStarName = br.ReadUInt32();
		sd.OsVerion = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 41 × count.
	/// </summary>
	public static sChapterStage[] ReadsChapterStageArray(byte[] tdata)
	{
		sChapterStage[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sChapterStage[length];

				for (int i = 0; i < length; i++)
				{
					ReadsChapterStage(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sChapterStage error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsCleanChapterPrize(BinaryReader br, ref sCleanChapterPrize sd)
	{
		// A clean-chapter prize is 16 bytes: a UInt32 id, three UInt16 prize ids, then three
		// UInt16 flag ids in the same normal, hard, hell order.
		sd.ID = br.ReadUInt32();
		sd.NormalPrize = br.ReadUInt16();
		sd.HardPrize = br.ReadUInt16();
		sd.HellPrize = br.ReadUInt16();
		sd.NormalPrizeFlagID = br.ReadUInt16();
		sd.HardPrizedFlagID = br.ReadUInt16();
		sd.HellPrizeFlagID = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 16 × count.
	/// </summary>
	public static sCleanChapterPrize[] ReadsCleanChapterPrizeArray(byte[] tdata)
	{
		sCleanChapterPrize[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sCleanChapterPrize[length];

				for (int i = 0; i < length; i++)
				{
					ReadsCleanChapterPrize(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sCleanChapterPrize error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsNpcValue(BinaryReader br, ref sNpcValue sd)
	{
		// An NPC value record is 91 bytes: 21 bytes of flat fields and ten 7-byte skill entries
		// (UInt16 id, a byte, UInt32 message number).
		sd.ID = br.ReadUInt16();
		sd.Prize = br.ReadUInt16();
		sd.Group = br.ReadByte();
		sd.Job = br.ReadByte();
		sd.Arms = br.ReadByte();
		sd.Level = br.ReadUInt16();
		sd.AttrID = br.ReadUInt16();
		sd.ExtraAttr = br.ReadUInt16();
		sd.PrizeRole = br.ReadByte();
		sd.KeepBuff = br.ReadUInt16();
		sd.CatchRate = br.ReadByte();
		sd.WarriorID = br.ReadUInt16();
		sd.ComonAtk = br.ReadUInt16();
		// All ten skill slots are always read, 70 bytes together.
		sd.SkillAy = new sNpcSkill[10];

		for (int i = 0; i < 10; i++)
		{
			ReadsNpcSkill(br, ref sd.SkillAy[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 91 × count.
	/// </summary>
	public static sNpcValue[] ReadsNpcValueArray(byte[] tdata)
	{
		sNpcValue[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sNpcValue[length];

				for (int i = 0; i < length; i++)
				{
					ReadsNpcValue(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sNpcValue error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsClassRate(BinaryReader br, ref sClassRate sd)
	{
		// A class rate is 25 bytes: a UInt16 id, a UInt32 name, then nineteen single-byte values,
		// each limited to 0 to 255.
		sd.ID = br.ReadUInt16();
		sd.Name = br.ReadUInt32();
		sd.Hp1 = br.ReadByte();
		sd.Hp2 = br.ReadByte();
		sd.Atk1 = br.ReadByte();
		sd.Atk2 = br.ReadByte();
		sd.Matk1 = br.ReadByte();
		sd.Matk2 = br.ReadByte();
		sd.Def = br.ReadByte();
		sd.Heal = br.ReadByte();
		sd.Spd = br.ReadByte();
		sd.Hit = br.ReadByte();
		sd.Dodge = br.ReadByte();
		sd.AtkBack = br.ReadByte();
		sd.Guard = br.ReadByte();
		sd.GuardValue = br.ReadByte();
		sd.BuffHit = br.ReadByte();
		sd.BuffDodge = br.ReadByte();
		sd.SpAdd = br.ReadByte();
		sd.BreakAdd = br.ReadByte();
		sd.ArmorDec = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 25 × count.
	/// </summary>
	public static sClassRate[] ReadsClassRateArray(byte[] tdata)
	{
		sClassRate[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sClassRate[length];

				for (int i = 0; i < length; i++)
				{
					ReadsClassRate(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sClassRate error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsAttrValue(BinaryReader br, ref sAttrValue sd)
	{
		// An attribute-value record is 51 bytes. Field widths vary: UInt32 for Attack, MagicAtk,
		// Hp and Defense; single bytes for AtkBack, Guard and UniteRate; UInt16 for the rest. Each
		// read must match its stored width exactly.
		sd.ID = br.ReadUInt16();
		sd.Attack = br.ReadUInt32();
		sd.MagicAtk = br.ReadUInt32();
		sd.Heal = br.ReadUInt16();
		sd.Hp = br.ReadUInt32();
		sd.Defense = br.ReadUInt32();
		sd.Speed = br.ReadUInt16();
		sd.Hit = br.ReadUInt16();
		sd.Dodge = br.ReadUInt16();
		sd.AtkBack = br.ReadByte();
		sd.Guard = br.ReadByte();
		sd.GuardValue = br.ReadUInt16();
		sd.IncDamage = br.ReadUInt16();
		sd.DecDamage = br.ReadUInt16();
		sd.BuffHit = br.ReadUInt16();
		sd.BuffDodge = br.ReadUInt16();
		sd.BreakValue = br.ReadUInt16();
		sd.BreakAdd = br.ReadUInt16();
		sd.ArmorValue = br.ReadUInt16();
		sd.ArmorDec = br.ReadUInt16();
		sd.SpAdd = br.ReadUInt16();
		sd.InitAction = br.ReadUInt16();
		sd.UniteRate = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 51 × count.
	/// </summary>
	public static sAttrValue[] ReadsAttrValueArray(byte[] tdata)
	{
		sAttrValue[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sAttrValue[length];

				for (int i = 0; i < length; i++)
				{
					ReadsAttrValue(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sAttrValue error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsPrestigeExpType(BinaryReader br, ref sPrestigeExpType sd)
	{
		// A prestige-experience record is 30 bytes: a UInt16 level followed by seven UInt32
		// values.
		sd.Level = br.ReadUInt16();
		sd.Prestige = br.ReadUInt32();
		sd.Exp = br.ReadUInt32();
		sd.PrestigeBase = br.ReadUInt32();
		sd.ExpBase = br.ReadUInt32();
		sd.CoinBase = br.ReadUInt32();
		sd.Grow = br.ReadUInt32();
		sd.PkExp = br.ReadUInt32();
	}

	/// <summary>
	/// The buffer length must equal 4 + 30 × count; 100 rows make 3004 bytes.
	/// </summary>
	public static sPrestigeExpType[] ReadsPrestigeExpTypeArray(byte[] tdata)
	{
		sPrestigeExpType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sPrestigeExpType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsPrestigeExpType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sPrestigeExpType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsLandMine(BinaryReader br, ref sLandMine sd)
	{
		// A land-mine record is 22 bytes: three UInt16, a rate byte, and three 5-byte battle
		// entries (a byte rate and two UInt16 battle ids).
		sd.SceneIndex = br.ReadUInt16();
		sd.SceneID = br.ReadUInt16();
		sd.BlockNo = br.ReadUInt16();
		sd.Rate = br.ReadByte();
		sd.sBattleAy = new sMineBattle[3];

		for (int i = 0; i < 3; i++)
		{
			ReadsMineBattle(br, ref sd.sBattleAy[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 22 × count.
	/// </summary>
	public static sLandMine[] ReadsLandMineArray(byte[] tdata)
	{
		sLandMine[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sLandMine[length];

				for (int i = 0; i < length; i++)
				{
					ReadsLandMine(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sLandMine error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsSeekWarrior(BinaryReader br, ref sSeekWarrior sd)
	{
		// A seek-warrior record is 25 flat bytes. giftHint and giftGet are UInt32; the other
		// fields are UInt16 or single bytes.
		sd.ID = br.ReadUInt16();
		sd.Kind = br.ReadByte();
		sd.WarriorID = br.ReadUInt16();
		sd.IsHide = br.ReadByte();
		sd.LimitValue = br.ReadUInt16();
		sd.Lv = br.ReadUInt16();
		sd.VipLv = br.ReadByte();
		sd.Time = br.ReadByte();
		sd.Need = br.ReadByte();
		sd.ItemID = br.ReadUInt16();
		sd.giftHint = br.ReadUInt32();
		sd.giftGet = br.ReadUInt32();
		sd.Parm = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 25 × count.
	/// </summary>
	public static sSeekWarrior[] ReadsSeekWarriorArray(byte[] tdata)
	{
		sSeekWarrior[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sSeekWarrior[length];

				for (int i = 0; i < length; i++)
				{
					ReadsSeekWarrior(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sSeekWarrior error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsLoadingWarrior(BinaryReader br, ref sLoadingWarrior sd)
	{
		// A loading-warrior record is 4 bytes: two single bytes and a UInt16.
		sd.ID = br.ReadByte();
		sd.TexID = br.ReadByte();
		sd.WarriorID = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 4 × count; five rows make 24 bytes.
	/// </summary>
	public static sLoadingWarrior[] ReadsLoadingWarriorArray(byte[] tdata)
	{
		sLoadingWarrior[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sLoadingWarrior[length];

				for (int i = 0; i < length; i++)
				{
					ReadsLoadingWarrior(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sLoadingWarrior error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsBstring(BinaryReader br, ref sBstring sd)
	{
		// A bstring record is 5 bytes: a byte cast to EBstringKind without a check, then a UInt32
		// id.
		sd.Kind = (EBstringKind)br.ReadByte();
		sd.StringBaseId = br.ReadUInt32();
	}

	/// <summary>
	/// The buffer length must equal 4 + 5 × count.
	/// </summary>
	public static sBstring[] ReadsBstringArray(byte[] tdata)
	{
		sBstring[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sBstring[length];

				for (int i = 0; i < length; i++)
				{
					ReadsBstring(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sBstring error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadDiaryStorage(BinaryReader br, ref DiaryStorage sd)
	{
		// A diary record is 5 bytes: a UInt16 id, a chapter byte and a UInt16 flag id.
		sd.ID = br.ReadUInt16();
		sd.Chapter = br.ReadByte();
		sd.FlagID = br.ReadUInt16();
	}

	/// <summary>
	/// This uses the same count-then-records frame as the other tables: 4 + 5 × count bytes.
	/// </summary>
	public static DiaryStorage[] ReadDiaryStorageArray(byte[] tdata)
	{
		DiaryStorage[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new DiaryStorage[length];

				for (int i = 0; i < length; i++)
				{
					ReadDiaryStorage(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read DiaryStorage error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsBattleOrder(BinaryReader br, ref sBattleOrder sd)
	{
		// A battle order is 18 bytes: a UInt32 id, a UInt32 name number, a UInt16 icon and eight
		// raw type bytes.
		sd.ID = br.ReadUInt32();
		sd.NameNo = br.ReadUInt32();
		sd.Icon = br.ReadUInt16();
		sd.Types = new byte[8];

		for (int i = 0; i < 8; i++)
		{
			sd.Types[i] = br.ReadByte();
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 18 × count.
	/// </summary>
	public static sBattleOrder[] ReadsBattleOrderArray(byte[] tdata)
	{
		sBattleOrder[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sBattleOrder[length];

				for (int i = 0; i < length; i++)
				{
					ReadsBattleOrder(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sBattleOrder error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsBattleNpcAI(BinaryReader br, ref sBattleNpcAI sd)
	{
		// A battle NPC AI record is 14 bytes: two UInt16, two 3-byte requests (byte kind, UInt16
		// value), then a UInt32 order that comes after the requests.
		sd.Index = br.ReadUInt16();
		sd.AIGroup = br.ReadUInt16();
		sd.Requests = new sAIRequest[2];

		for (int i = 0; i < 2; i++)
		{
			ReadsAIRequest(br, ref sd.Requests[i]);
		}

		sd.Order = br.ReadUInt32();
	}

	/// <summary>
	/// The buffer length must equal 4 + 14 × count.
	/// </summary>
	public static sBattleNpcAI[] ReadsBattleNpcAIArray(byte[] tdata)
	{
		sBattleNpcAI[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sBattleNpcAI[length];

				for (int i = 0; i < length; i++)
				{
					ReadsBattleNpcAI(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sBattleNpcAI error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsSimpleBattle(BinaryReader br, ref sSimpleBattle sd)
	{
		// A simple battle is 22 bytes: a UInt16 battle id, a UInt32 event id, and four 4-byte
		// pairs of NPC id and NPC value id.
		sd.BattleID = br.ReadUInt16();
		sd.EventID = br.ReadUInt32();
		sd.BattleData = new sSimplebattleData[4];

		for (int i = 0; i < 4; i++)
		{
			ReadsSimplebattleData(br, ref sd.BattleData[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 22 × count.
	/// </summary>
	public static sSimpleBattle[] ReadsSimpleBattleArray(byte[] tdata)
	{
		sSimpleBattle[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sSimpleBattle[length];

				for (int i = 0; i < length; i++)
				{
					ReadsSimpleBattle(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sSimpleBattle error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsShowEffect(BinaryReader br, ref sShowEffect sd)
	{
		// A show effect is 44 bytes: two UInt16 and ten 4-byte sound entries (UInt16 sound, UInt16
		// delay), all always read.
		sd.ID = br.ReadUInt16();
		sd.EffectID = br.ReadUInt16();
		sd.SoundAy = new sEffectSound[10];

		for (int i = 0; i < 10; i++)
		{
			ReadsEffectSound(br, ref sd.SoundAy[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 44 × count.
	/// </summary>
	public static sShowEffect[] ReadsShowEffectArray(byte[] tdata)
	{
		sShowEffect[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sShowEffect[length];

				for (int i = 0; i < length; i++)
				{
					ReadsShowEffect(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sShowEffect error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsRandomValue(BinaryReader br, ref sRandomValue sd)
	{
		// A random value is 62 bytes: a UInt16 id and twelve 5-byte base values. It uses the same
		// base-value reader that the item record uses for its two base values.
		sd.ID = br.ReadUInt16();
		sd.Value = new sBaseValue[12];

		for (int i = 0; i < 12; i++)
		{
			ReadsBaseValue(br, ref sd.Value[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 62 × count.
	/// </summary>
	public static sRandomValue[] ReadsRandomValueArray(byte[] tdata)
	{
		sRandomValue[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sRandomValue[length];

				for (int i = 0; i < length; i++)
				{
					ReadsRandomValue(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sRandomValue error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsStore(BinaryReader br, ref sStore sd)
	{
		// A store record is 48 bytes: 36 bytes of flat fields, two 5-byte time entries, then a
		// UInt16 level.
		sd.ID = br.ReadUInt16();
		sd.StoreNum = br.ReadByte();
		sd.Kind = br.ReadUInt16();
		sd.Sort = br.ReadByte();
		sd.Open = br.ReadByte();
		sd.ItemID = br.ReadUInt16();
		sd.Num = br.ReadByte();
		sd.PriceKind = br.ReadUInt16();
		// Pricing and Discount are signed Int32, unlike the unsigned UInt16 and byte fields around
		// them.
		sd.Pricing = br.ReadInt32();
		sd.Discount = br.ReadInt32();
		sd.Bonus = br.ReadByte();
		sd.IconNum = br.ReadByte();
		sd.LimitKind = br.ReadByte();
		sd.LimitSign = br.ReadUInt16();
		sd.LimitStep = br.ReadUInt16();
		sd.BuyKind = br.ReadByte();
		sd.BuySign = br.ReadUInt16();
		sd.BuyStep = br.ReadByte();
		sd.Explain = br.ReadUInt32();
		sd.TimeKind = br.ReadByte();
		sd.TimeData = new sStoreTime[2];

		for (int i = 0; i < 2; i++)
		{
			ReadsStoreTime(br, ref sd.TimeData[i]);
		}

		sd.CheckPlayerLv = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 48 × count.
	/// </summary>
	public static sStore[] ReadsStoreArray(byte[] tdata)
	{
		sStore[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sStore[length];

				for (int i = 0; i < length; i++)
				{
					ReadsStore(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sStore error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsRandomName(BinaryReader br, ref sRandomName sd)
	{
		// A random-name record has variable length: a UInt16 id and five length-prefixed UTF-16
		// strings in fixed order. Its size is 2 + 5 × 2 + the text bytes, so five empty strings
		// give 12 bytes.
		sd.ID = br.ReadUInt16();
		// The strings have no terminator. Only each prefix marks where its text ends and the next
		// prefix begins.
		int length = br.ReadUInt16();
		var temps = br.ReadBytes(length);
		sd.FirstName = System.Text.Encoding.Unicode.GetString(temps);
		length = br.ReadUInt16();
		temps = br.ReadBytes(length);
		sd.BoyName = System.Text.Encoding.Unicode.GetString(temps);
		length = br.ReadUInt16();
		temps = br.ReadBytes(length);
		sd.GirlName = System.Text.Encoding.Unicode.GetString(temps);
		length = br.ReadUInt16();
		temps = br.ReadBytes(length);
		sd.SPNameA = System.Text.Encoding.Unicode.GetString(temps);
		length = br.ReadUInt16();
		temps = br.ReadBytes(length);
		sd.SPNameB = System.Text.Encoding.Unicode.GetString(temps);
	}

	/// <summary>
	/// Rows vary in size, so the final position check is the only validation of the buffer as a
	/// whole.
	/// </summary>
	public static sRandomName[] ReadsRandomNameArray(byte[] tdata)
	{
		sRandomName[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sRandomName[length];

				for (int i = 0; i < length; i++)
				{
					ReadsRandomName(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sRandomName error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsDirtyWord(BinaryReader br, ref sDirtyWord sd)
	{
		// A dirty-word record is a UInt16 id, one length-prefixed UTF-16 word and a trailing kind
		// byte. That is 5 bytes plus the word's bytes, so a two-character word takes 9.
		sd.ID = br.ReadUInt16();
		int length = br.ReadUInt16();
		var temps = br.ReadBytes(length);
		sd.DirtyWord = System.Text.Encoding.Unicode.GetString(temps);
		// The kind byte comes after the variable-length text, so its position depends on the
		// prefix just read.
		sd.Kind = br.ReadByte();
	}

	/// <summary>
	/// The buffer length is 4 plus the sum of (5 + word bytes) over all rows.
	/// </summary>
	public static sDirtyWord[] ReadsDirtyWordArray(byte[] tdata)
	{
		sDirtyWord[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sDirtyWord[length];

				for (int i = 0; i < length; i++)
				{
					ReadsDirtyWord(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sDirtyWord error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsAchievement(BinaryReader br, ref sAchievement sd)
	{
		// An achievement record is 35 bytes. The fields r1 to r5 are five UInt32 values read one
		// after another.
		sd.ID = br.ReadUInt16();
		sd.archClass = br.ReadByte();
		sd.Order = br.ReadUInt16();
		sd.ImgID = br.ReadByte();
		sd.archFlag = br.ReadUInt16();
		sd.ItemID = br.ReadUInt16();
		sd.addFlag = br.ReadUInt16();
		sd.condition = br.ReadByte();
		sd.r1 = br.ReadUInt32();
		sd.r2 = br.ReadUInt32();
		sd.r3 = br.ReadUInt32();
		sd.r4 = br.ReadUInt32();
		sd.r5 = br.ReadUInt32();
		sd.fBSend = br.ReadByte();
		sd.OsVerion = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 35 × count.
	/// </summary>
	public static sAchievement[] ReadsAchievementArray(byte[] tdata)
	{
		sAchievement[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sAchievement[length];

				for (int i = 0; i < length; i++)
				{
					ReadsAchievement(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sAchievement error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsTweendPlayStorage(BinaryReader br, ref sTweendPlayStorage sd)
	{
		// A tween-play record is 2318 bytes: two UInt16, an Int32 count and 30 tween entries of 77
		// bytes each.
		sd.SceneID = br.ReadUInt16();
		sd.PlayID = br.ReadUInt16();
		// TweenCount does not limit the loop. All 30 entries are always read.
		sd.TweenCount = br.ReadInt32();
		sd.TweenAy = new sTweenedItem[30];

		for (int i = 0; i < 30; i++)
		{
			ReadsTweenedItem(br, ref sd.TweenAy[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 2318 × count.
	/// </summary>
	public static sTweendPlayStorage[] ReadsTweendPlayStorageArray(byte[] tdata)
	{
		sTweendPlayStorage[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sTweendPlayStorage[length];

				for (int i = 0; i < length; i++)
				{
					ReadsTweendPlayStorage(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sTweendPlayStorage error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsGrowItem(BinaryReader br, ref sGrowItem sd)
	{
		// A grow-item record is 92 bytes: a level byte, two 3-byte rates (UInt16 rate, byte
		// count), five 16-byte grow entries, then five bytes of trailing fields.
		sd.Lv = br.ReadByte();
		sd.RateAy = new sGrowRate[2];

		for (int i = 0; i < 2; i++)
		{
			ReadsGrowRate(br, ref sd.RateAy[i]);
		}

		sd.GrowDataAy = new sGrowItemData[5];

		for (int i = 0; i < 5; i++)
		{
			ReadsGrowItemData(br, ref sd.GrowDataAy[i]);
		}

		sd.unGrowKind = br.ReadByte();
		sd.unEvolutionKind = br.ReadByte();
		sd.FamousExp = br.ReadUInt16();
		sd.FamousRate = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 92 × count.
	/// </summary>
	public static sGrowItem[] ReadsGrowItemArray(byte[] tdata)
	{
		sGrowItem[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sGrowItem[length];

				for (int i = 0; i < length; i++)
				{
					ReadsGrowItem(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sGrowItem error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsDungeon(BinaryReader br, ref sDungeon sd)
	{
		// A dungeon record is 65 bytes with two enum casts. PosX and PosY are signed Int32, while
		// the ids around them are unsigned.
		sd.ID = br.ReadUInt32();
		sd.Dymflag = br.ReadUInt16();
		sd.Kind = (EDungeonKind)br.ReadByte();
		sd.WarriorKind = br.ReadByte();
		sd.Name = br.ReadUInt32();
		sd.Contents = br.ReadUInt32();
		sd.WarriorName = br.ReadUInt32();
		sd.ModelID = br.ReadUInt16();
		sd.SceneID = br.ReadUInt16();
		sd.PosX = br.ReadInt32();
		sd.PosY = br.ReadInt32();
		sd.PassPrize = br.ReadUInt16();
		sd.AppraisalPrize = br.ReadUInt16();
		sd.AppraisalPrizeFlag = br.ReadUInt16();
		sd.FixedPrize = br.ReadUInt16();
		sd.Level = br.ReadUInt16();
		sd.LimitTimes = br.ReadByte();
		sd.LimitTimesIndex = br.ReadUInt16();
		sd.PassTime = br.ReadByte();
		sd.SpecialStintKind = (ESpecialStintKind)br.ReadByte();
		sd.SpecialStintValue = br.ReadByte();
		sd.OpenFlag = br.ReadUInt16();
		sd.PassStarFlag = br.ReadUInt16();
		// Each star field pairs a UInt16 flag with a UInt32 name, two-star before three-star, in
		// the same order as ReadsChapterStage.
		sd.TwoStarFlag = br.ReadUInt16();
		sd.TwoStarName = br.ReadUInt32();
		sd.ThreeStarFlag = br.ReadUInt16();
		sd.ThreeStarName = br.ReadUInt32();
		sd.OsVerion = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 65 × count.
	/// </summary>
	public static sDungeon[] ReadsDungeonArray(byte[] tdata)
	{
		sDungeon[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sDungeon[length];

				for (int i = 0; i < length; i++)
				{
					ReadsDungeon(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sDungeon error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsArmsTree(BinaryReader br, ref sArmsTree sd)
	{
		// An arms-tree record is 23 bytes. The four requirements are each a UInt16 id followed by
		// a byte level, 12 bytes together.
		sd.ID = br.ReadUInt16();
		sd.ArmsType = br.ReadByte();
		sd.SkillId = br.ReadUInt16();
		sd.LvMax = br.ReadByte();
		sd.costVaule = br.ReadByte();
		sd.costAdd = br.ReadByte();
		sd.Lvlimit = br.ReadUInt16();
		sd.Require01 = br.ReadUInt16();
		sd.RequireLV01 = br.ReadByte();
		sd.Require02 = br.ReadUInt16();
		sd.RequireLV02 = br.ReadByte();
		sd.Require03 = br.ReadUInt16();
		sd.RequireLV03 = br.ReadByte();
		sd.Require04 = br.ReadUInt16();
		sd.RequireLV04 = br.ReadByte();
		sd.ArmsPos = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 23 × count.
	/// </summary>
	public static sArmsTree[] ReadsArmsTreeArray(byte[] tdata)
	{
		sArmsTree[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sArmsTree[length];

				for (int i = 0; i < length; i++)
				{
					ReadsArmsTree(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sArmsTree error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsClientDevice(BinaryReader br, ref sClientDevice sd)
	{
		// A client device record is 47 bytes. From SceneIndex to MapShowMode it uses the client
		// grow record's field order, but without the grow-kind byte, and with EventID as UInt32.
		sd.SceneIndex = br.ReadUInt16();
		sd.NpcID = br.ReadUInt16();
		sd.Version = br.ReadByte();
		sd.Nation = br.ReadByte();
		sd.Open = br.ReadByte();
		sd.EventID = br.ReadUInt32();
		sd.SceneID = br.ReadUInt16();
		ReadsPosition(br, ref sd.InitPos);
		ReadsPosition(br, ref sd.EndingPos);
		sd.FaceDirection = br.ReadUInt16();
		sd.MapShowMode = br.ReadByte();
		sd.NameID = br.ReadUInt32();
		sd.TitleID = br.ReadUInt32();
		sd.ScalePercent = br.ReadUInt16();
		sd.IdlePlay = br.ReadByte();
		sd.ResetMode = br.ReadByte();
		sd.ResetTime = br.ReadByte();
		sd.isTrigger = br.ReadByte();
		sd.DefaultAppear = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 47 × count.
	/// </summary>
	public static sClientDevice[] ReadsClientDeviceArray(byte[] tdata)
	{
		sClientDevice[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sClientDevice[length];

				for (int i = 0; i < length; i++)
				{
					ReadsClientDevice(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sClientDevice error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsCelebrationType(BinaryReader br, ref sCelebrationType sd)
	{
		// A celebration record has variable length: 9 fixed bytes, then fixed counts of UI
		// elements (20 labels, 30 sprites, 8 items, 5 raw images, 1 mask and 5 buttons). Each
		// element ends in a rect transform with its own length-prefixed parent name, so the size
		// depends on every string.
		sd.ID = br.ReadByte();
		sd.IsOpen = br.ReadByte();
		sd.Flag = br.ReadUInt16();
		sd.Name = br.ReadUInt32();
		sd.UIKind = br.ReadByte();
		// The element counts are layout constants and every slot is read. With all strings empty,
		// a record is 9 + 500 + 720 + 192 + 115 + 23 + 140 = 1699 bytes.
		sd.CelLabel = new sCelLabel[20];

		for (int i = 0; i < 20; i++)
		{
			ReadsCelLabel(br, ref sd.CelLabel[i]);
		}

		sd.CelSprite = new sCelSprite[30];

		for (int i = 0; i < 30; i++)
		{
			ReadsCelSprite(br, ref sd.CelSprite[i]);
		}

		sd.CelItem = new sCelItem[8];

		for (int i = 0; i < 8; i++)
		{
			ReadsCelItem(br, ref sd.CelItem[i]);
		}

		sd.CelRawImage = new sCelRawImage[5];

		for (int i = 0; i < 5; i++)
		{
			ReadsCelRawImage(br, ref sd.CelRawImage[i]);
		}

		// The mask has a single slot but is still read through an array and loop like the other
		// elements.
		sd.CelMask = new sCelMask[1];

		for (int i = 0; i < 1; i++)
		{
			ReadsCelMask(br, ref sd.CelMask[i]);
		}

		sd.CelButton = new sCelButton[5];

		for (int i = 0; i < 5; i++)
		{
			ReadsCelButton(br, ref sd.CelButton[i]);
		}
	}

	/// <summary>
	/// Rows vary in size, so the table is only validated by reading every row and landing exactly
	/// on the end.
	/// </summary>
	public static sCelebrationType[] ReadsCelebrationTypeArray(byte[] tdata)
	{
		sCelebrationType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sCelebrationType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsCelebrationType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sCelebrationType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsRankType(BinaryReader br, ref sRankType sd)
	{
		// A rank record is 29 bytes: three bytes, a UInt32, three 3-byte effects, four 3-byte
		// items (UInt16 id, byte count) and a level byte.
		sd.ID = br.ReadByte();
		sd.OfficeType = br.ReadByte();
		sd.OfficeLevel = br.ReadByte();
		sd.StringNum = br.ReadUInt32();
		sd.Prop = new sRankEffect[3];

		for (int i = 0; i < 3; i++)
		{
			ReadsRankEffect(br, ref sd.Prop[i]);
		}

		sd.Item = new sRankItem[4];

		for (int i = 0; i < 4; i++)
		{
			ReadsRankItem(br, ref sd.Item[i]);
		}

		sd.Lvlimit = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 29 × count.
	/// </summary>
	public static sRankType[] ReadsRankTypeArray(byte[] tdata)
	{
		sRankType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sRankType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsRankType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sRankType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsBuffType(BinaryReader br, ref sBuffType sd)
	{
		// A buff record is 25 flat bytes: two UInt32 fields, with the rest UInt16 or single bytes.
		sd.ID = br.ReadUInt16();
		sd.NameNo = br.ReadUInt32();
		sd.InfoNo = br.ReadUInt32();
		sd.CD = br.ReadUInt16();
		sd.Priority = br.ReadByte();
		sd.LightID = br.ReadUInt16();
		sd.LightPos = br.ReadByte();
		sd.Icon = br.ReadUInt16();
		sd.Group = br.ReadByte();
		sd.SameHandle = br.ReadByte();
		sd.DiffHandle = br.ReadByte();
		sd.EffectID = br.ReadUInt16();
		sd.CheckNo = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 25 × count.
	/// </summary>
	public static sBuffType[] ReadsBuffTypeArray(byte[] tdata)
	{
		sBuffType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sBuffType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsBuffType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sBuffType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsCompoundItem(BinaryReader br, ref sCompoundItem sd)
	{
		// A compound-item record is 44 bytes: a 9-byte header, four 4-byte material entries
		// (UInt16 id, UInt16 amount), then 19 bytes of trailing fields.
		sd.ID = br.ReadUInt16();
		sd.UI = br.ReadByte();
		sd.UI_Sort = br.ReadByte();
		sd.Kind = br.ReadByte();
		sd.ItemID = br.ReadUInt16();
		sd.ItemNum = br.ReadUInt16();
		sd.CompoundItemAy = new sCompoundItemAy[4];

		for (int i = 0; i < 4; i++)
		{
			ReadsCompoundItemAy(br, ref sd.CompoundItemAy[i]);
		}

		sd.ValueID = br.ReadUInt16();
		sd.ValueNum = br.ReadUInt32();
		sd.SucceseRate = br.ReadByte();
		sd.AddNum = br.ReadUInt32();
		sd.VipLV = br.ReadByte();
		sd.StoreID = br.ReadUInt16();
		sd.BitAy = br.ReadUInt16();
		sd.Version = br.ReadByte();
		sd.Server = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 44 × count.
	/// </summary>
	public static sCompoundItem[] ReadsCompoundItemArray(byte[] tdata)
	{
		sCompoundItem[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sCompoundItem[length];

				for (int i = 0; i < length; i++)
				{
					ReadsCompoundItem(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sCompoundItem error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsTiesType(BinaryReader br, ref sTiesType sd)
	{
		// A ties record is 25 bytes: a UInt16 id, a UInt32 name, a kind byte, six UInt16
		// conditions, then two pairs of a byte id and a UInt16 value.
		sd.ID = br.ReadUInt16();
		sd.Name = br.ReadUInt32();
		sd.Kind = br.ReadByte();
		sd.ConditionAy = new ushort[6];

		for (int i = 0; i < 6; i++)
		{
			sd.ConditionAy[i] = br.ReadUInt16();
		}

		sd.AddID1 = br.ReadByte();
		sd.AddValue1 = br.ReadUInt16();
		sd.AddID2 = br.ReadByte();
		sd.AddValue2 = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 25 × count.
	/// </summary>
	public static sTiesType[] ReadsTiesTypeArray(byte[] tdata)
	{
		sTiesType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sTiesType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsTiesType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sTiesType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsActData(BinaryReader br, ref sActData sd)
	{
		// An act-data record is 56 bytes: 7 bytes of ids and kinds, two UInt16 common values, two
		// limit bytes, a UInt16 prize, ten UInt32 values and a version byte.
		sd.Idx = br.ReadUInt16();
		sd.ActID = br.ReadUInt16();
		sd.ActKind = br.ReadByte();
		sd.UIID = br.ReadByte();
		sd.UIKind = br.ReadByte();
		sd.CommonValueAy = new ushort[2];

		for (int i = 0; i < 2; i++)
		{
			sd.CommonValueAy[i] = br.ReadUInt16();
		}

		sd.LvLimit = br.ReadByte();
		sd.VIPLimit = br.ReadByte();
		sd.PrizeID = br.ReadUInt16();
		sd.ValueAy = new uint[10];

		for (int i = 0; i < 10; i++)
		{
			sd.ValueAy[i] = br.ReadUInt32();
		}

		sd.Verson = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 56 × count.
	/// </summary>
	public static sActData[] ReadsActDataArray(byte[] tdata)
	{
		sActData[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sActData[length];

				for (int i = 0; i < length; i++)
				{
					ReadsActData(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sActData error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsActPrize(BinaryReader br, ref sActPrize sd)
	{
		// An act-prize record is 374 bytes: a UInt16 id and 31 prize infos of 12 bytes each (two
		// UInt32, two UInt16).
		sd.ID = br.ReadUInt16();
		// All thirty-one slots are always read; the record has no count field.
		sd.InfoAy = new sActPrizeInfo[31];

		for (int i = 0; i < 31; i++)
		{
			ReadsActPrizeInfo(br, ref sd.InfoAy[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 374 × count.
	/// </summary>
	public static sActPrize[] ReadsActPrizeArray(byte[] tdata)
	{
		sActPrize[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sActPrize[length];

				for (int i = 0; i < length; i++)
				{
					ReadsActPrize(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sActPrize error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsDayMission(BinaryReader br, ref sDayMission sd)
	{
		// A day-mission record is 52 bytes. EventID is a UInt16 here, unlike the 4-byte event ids
		// in other records, and five UInt32 conditions sit in the middle.
		sd.ID = br.ReadUInt16();
		sd.Type = br.ReadByte();
		sd.EventID = br.ReadUInt16();
		sd.LevelLimit = br.ReadUInt16();
		sd.VipLimit = br.ReadByte();
		sd.ActiveReward = br.ReadByte();
		sd.ConditionType = br.ReadByte();
		sd.Conditions = new uint[5];

		for (int i = 0; i < 5; i++)
		{
			sd.Conditions[i] = br.ReadUInt32();
		}

		sd.Sign = br.ReadUInt16();
		sd.Movement = br.ReadByte();
		sd.MovementID = br.ReadUInt16();
		sd.Parameter=br.ReadByte();
		sd.Name = br.ReadUInt32();
		sd.Instruction = br.ReadUInt32();
		sd.PicturePrefix = br.ReadUInt32();
		sd.PictureID = br.ReadUInt32();
	}

	/// <summary>
	/// The buffer length must equal 4 + 52 × count.
	/// </summary>
	public static sDayMission[] ReadsDayMissionArray(byte[] tdata)
	{
		sDayMission[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sDayMission[length];

				for (int i = 0; i < length; i++)
				{
					ReadsDayMission(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sDayMission error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsAppellation(BinaryReader br, ref sAppellation sd)
	{
		// An appellation record is 13 bytes: two UInt16, a byte, two pairs of a kind byte and a
		// UInt16 number, then two single bytes.
		sd.ID = br.ReadUInt16();
        sd.appFlag = br.ReadUInt16();
		sd.appImgID = br.ReadByte();
		sd.appAddKind1 = br.ReadByte();
		sd.appAddNumer1 = br.ReadUInt16();
		sd.appAddKind2 = br.ReadByte();
		sd.appAddNumer2 = br.ReadUInt16();
		sd.textColor = br.ReadByte();
		sd.textEff = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 13 × count.
	/// </summary>
	public static sAppellation[] ReadsAppellationArray(byte[] tdata)
	{
		sAppellation[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sAppellation[length];

				for (int i = 0; i < length; i++)
				{
					ReadsAppellation(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sAppellation error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

    public static void ReadsTrainingWarrior(BinaryReader br, ref sTrainingWarrior sd)
	{
		// A training-warrior record is 11 bytes: a byte id, a UInt16 type, three 2-byte entries
		// and a UInt16 after them.
		sd.ID = br.ReadByte();
		sd.WarType = br.ReadUInt16();
		sd.Porp = new sTrainingPorp[3];

		for (int i = 0; i < 3; i++)
		{
			ReadsTrainingPorp(br, ref sd.Porp[i]);
		}

		sd.Repair = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 11 × count.
	/// </summary>
	public static sTrainingWarrior[] ReadsTrainingWarriorArray(byte[] tdata)
	{
		sTrainingWarrior[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sTrainingWarrior[length];

				for (int i = 0; i < length; i++)
				{
					ReadsTrainingWarrior(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sTrainingWarrior error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsOfficeTanlent(BinaryReader br, ref sOfficeTanlent sd)
	{
		// An office-talent record is 20 bytes. PageName is a signed Int32, and the four
		// requirements are 2-byte id and level pairs.
		sd.ID = br.ReadUInt16();
		sd.OfficeID = br.ReadByte();
		sd.OfficeType = br.ReadByte();
		sd.PageName = br.ReadInt32();
		sd.PagePos = br.ReadByte();
		sd.SkillID = br.ReadUInt16();
		sd.Lvlimlt = br.ReadByte();
		sd.Require = new sTanlentRequire[4];

		for (int i = 0; i < 4; i++)
		{
			ReadsTanlentRequire(br, ref sd.Require[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 20 × count.
	/// </summary>
	public static sOfficeTanlent[] ReadsOfficeTanlentArray(byte[] tdata)
	{
		sOfficeTanlent[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sOfficeTanlent[length];

				for (int i = 0; i < length; i++)
				{
					ReadsOfficeTanlent(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sOfficeTanlent error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsActTime(BinaryReader br, ref sActTime sd)
	{
		// An act-time record is 31 bytes: an index byte, a UInt16 act id, two 4-byte dates, a
		// repeat byte, three day bytes and four 4-byte time periods.
		sd.Idx = br.ReadByte();
		sd.ActID = br.ReadUInt16();
		ReadsDateForm(br, ref sd.StartDate);
		ReadsDateForm(br, ref sd.EndDate);
		sd.RepeatType = br.ReadByte();
		sd.OpenDay = new byte[3];

		for (int i = 0; i < 3; i++)
		{
			sd.OpenDay[i] = br.ReadByte();
		}

		sd.OpenPeriod = new sTimePeriod[4];

		for (int i = 0; i < 4; i++)
		{
			ReadsTimePeriod(br, ref sd.OpenPeriod[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 31 × count.
	/// </summary>
	public static sActTime[] ReadsActTimeArray(byte[] tdata)
	{
		sActTime[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sActTime[length];

				for (int i = 0; i < length; i++)
				{
					ReadsActTime(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sActTime error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsWorldMapTown(BinaryReader br, ref sWorldMapTown sd)
	{
		// A world-map town record is 27 bytes. The location is two Int32 read by ReadsPosition,
		// and the hint kind is an unchecked enum cast.
		sd.SceneID = br.ReadUInt16();
		sd.TextureNo = br.ReadByte();
		ReadsPosition(br, ref sd.Locate);
		sd.minLevel = br.ReadUInt16();
		sd.maxLevel = br.ReadUInt16();
		sd.PubNo = br.ReadByte();
		sd.PortalIndex = br.ReadUInt16();
		sd.hintKind = (EWorldMapHintKind)br.ReadByte();
		sd.hintTextID = br.ReadUInt32();
		sd.cityNameID = br.ReadUInt32();
	}

	/// <summary>
	/// The buffer length must equal 4 + 27 × count.
	/// </summary>
	public static sWorldMapTown[] ReadsWorldMapTownArray(byte[] tdata)
	{
		sWorldMapTown[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sWorldMapTown[length];

				for (int i = 0; i < length; i++)
				{
					ReadsWorldMapTown(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sWorldMapTown error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsTeachInfo(BinaryReader br, ref sTeachInfo sd)
	{
		// A teach-info record is 24 bytes: a UInt16, two bytes, a UInt16, three UInt32 fields and
		// three UInt16.
		sd.ID = br.ReadUInt16();
		sd.IsOpen = br.ReadByte();
		sd.TeachKind = br.ReadByte();
		sd.CheckFlag = br.ReadUInt16();
		sd.ModelTalk = br.ReadUInt32();
		sd.TitleNo = br.ReadUInt32();
		sd.MessageNo = br.ReadUInt32();
		sd.StepNo = br.ReadUInt16();
		sd.SoundNo = br.ReadUInt16();
		sd.ConveyNo = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 24 × count.
	/// </summary>
	public static sTeachInfo[] ReadsTeachInfoArray(byte[] tdata)
	{
		sTeachInfo[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sTeachInfo[length];

				for (int i = 0; i < length; i++)
				{
					ReadsTeachInfo(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sTeachInfo error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsTeachStepInfo(BinaryReader br, ref sTeachStepInfo sd)
	{
		// A teach-step record has variable length. It starts with 80 fixed bytes: an id, a 4-byte
		// dynamic flag, finger and model fields, sixteen Int32 coordinates and sizes, a next id
		// and a condition kind. Ten length-prefixed UTF-16 strings follow, so a record is at least
		// 100 bytes.
		sd.ID = br.ReadUInt16();
		ReadsDynamicFlag(br, ref sd.CheckDynamic);
		sd.FingerDir = br.ReadByte();
		sd.DirPoint = br.ReadByte();
		sd.MessageNo = br.ReadUInt32();
		// All coordinates and sizes are signed Int32, so negative offsets keep their sign.
		sd.ModelX = br.ReadInt32();
		sd.ModelY = br.ReadInt32();
		sd.ModelAni = br.ReadByte();
		sd.MessageX = br.ReadInt32();
		sd.MessageY = br.ReadInt32();
		sd.MessageW = br.ReadInt32();
		sd.MessageH = br.ReadInt32();
		sd.StartFingerX = br.ReadInt32();
		sd.StartFingerY = br.ReadInt32();
		sd.EndFingerX = br.ReadInt32();
		sd.EndFingerY = br.ReadInt32();
		sd.MaskX = br.ReadInt32();
		sd.MaskY = br.ReadInt32();
		sd.MaskW = br.ReadInt32();
		sd.MaskH = br.ReadInt32();
		sd.FrameW = br.ReadInt32();
		sd.FrameH = br.ReadInt32();
		sd.NextID = br.ReadUInt16();
		sd.ConditionKind = br.ReadByte();
		// The ten strings are read with the same prefix-then-bytes steps, in order from V1 to V10.
		// Inserting or reordering one read shifts every string after it.
		int length = br.ReadUInt16();
		var temps = br.ReadBytes(length);
		sd.V1 = System.Text.Encoding.Unicode.GetString(temps);
		length = br.ReadUInt16();
		temps = br.ReadBytes(length);
		sd.V2 = System.Text.Encoding.Unicode.GetString(temps);
		length = br.ReadUInt16();
		temps = br.ReadBytes(length);
		sd.V3 = System.Text.Encoding.Unicode.GetString(temps);
		length = br.ReadUInt16();
		temps = br.ReadBytes(length);
		sd.V4 = System.Text.Encoding.Unicode.GetString(temps);
		length = br.ReadUInt16();
		temps = br.ReadBytes(length);
		sd.V5 = System.Text.Encoding.Unicode.GetString(temps);
		length = br.ReadUInt16();
		temps = br.ReadBytes(length);
		sd.V6 = System.Text.Encoding.Unicode.GetString(temps);
		length = br.ReadUInt16();
		temps = br.ReadBytes(length);
		sd.V7 = System.Text.Encoding.Unicode.GetString(temps);
		length = br.ReadUInt16();
		temps = br.ReadBytes(length);
		sd.V8 = System.Text.Encoding.Unicode.GetString(temps);
		length = br.ReadUInt16();
		temps = br.ReadBytes(length);
		sd.V9 = System.Text.Encoding.Unicode.GetString(temps);
		length = br.ReadUInt16();
		temps = br.ReadBytes(length);
		sd.V10 = System.Text.Encoding.Unicode.GetString(temps);
	}

	/// <summary>
	/// Rows vary in size, so only the final position check confirms that the strings used up the
	/// buffer.
	/// </summary>
	public static sTeachStepInfo[] ReadsTeachStepInfoArray(byte[] tdata)
	{
		sTeachStepInfo[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sTeachStepInfo[length];

				for (int i = 0; i < length; i++)
				{
					ReadsTeachStepInfo(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sTeachStepInfo error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsLeaderType(BinaryReader br, ref sLeaderType sd)
	{
		// A leader record is 26 bytes: a UInt16 id, a byte, two UInt32, a byte, a UInt16, two
		// UInt32 score fields and two UInt16.
		sd.ID = br.ReadUInt16();
		sd.Type = br.ReadByte();
		sd.NameNo = br.ReadUInt32();
		sd.PrompNo = br.ReadUInt32();
		sd.Kind = br.ReadByte();
		sd.SubKind = br.ReadUInt16();
		sd.ScoreNo1 = br.ReadUInt32();
		sd.ScoreNo2 = br.ReadUInt32();
		sd.ActPrize = br.ReadUInt16();
		sd.CheckNo = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 26 × count.
	/// </summary>
	public static sLeaderType[] ReadsLeaderTypeArray(byte[] tdata)
	{
		sLeaderType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sLeaderType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsLeaderType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sLeaderType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsFormationType(BinaryReader br, ref sFormationType sd)
	{
		// A formation record is 42 bytes: a byte id, two UInt32, an icon byte and four 8-byte
		// effects (four bytes, then two UInt16).
		sd.ID = br.ReadByte();
		sd.NameStr = br.ReadUInt32();
		sd.InfoStr = br.ReadUInt32();
		sd.IconNo = br.ReadByte();
		sd.EffectAy = new sFormationEffect[4];

		for (int i = 0; i < 4; i++)
		{
			ReadsFormationEffect(br, ref sd.EffectAy[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 42 × count.
	/// </summary>
	public static sFormationType[] ReadsFormationTypeArray(byte[] tdata)
	{
		sFormationType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sFormationType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsFormationType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sFormationType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsEquipmentSet(BinaryReader br, ref sEquipmentSet sd)
	{
		// An equipment-set record is 40 bytes: a UInt16 id, a UInt32 name, five UInt16 members and
		// four 6-byte value entries, each two pairs of a byte kind and a UInt16 value.
		sd.ID = br.ReadUInt16();
		sd.SetName = br.ReadUInt32();
		sd.SetAy = new ushort[5];

		for (int i = 0; i < 5; i++)
		{
			sd.SetAy[i] = br.ReadUInt16();
		}

		sd.EquipSetValueAy = new sEquipmentSetValue[4];

		for (int i = 0; i < 4; i++)
		{
			ReadsEquipmentSetValue(br, ref sd.EquipSetValueAy[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 40 × count.
	/// </summary>
	public static sEquipmentSet[] ReadsEquipmentSetArray(byte[] tdata)
	{
		sEquipmentSet[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sEquipmentSet[length];

				for (int i = 0; i < length; i++)
				{
					ReadsEquipmentSet(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sEquipmentSet error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsTipType(BinaryReader br, ref sTipType sd)
	{
		// A tip record is 16 bytes. The MaxIdx byte sits between the two UInt32 title fields.
		sd.ID = br.ReadUInt16();
		sd.MaxTitleNo = br.ReadUInt32();
		sd.MaxIdx = br.ReadByte();
		sd.MinTitleNo = br.ReadUInt32();
		sd.MsgNo = br.ReadUInt32();
		sd.OpenType = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 16 × count.
	/// </summary>
	public static sTipType[] ReadsTipTypeArray(byte[] tdata)
	{
		sTipType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sTipType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsTipType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sTipType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsLvUpGuideType(BinaryReader br, ref sLvUpGuideType sd)
	{
		// A level-up guide record is 22 bytes: a UInt16 level, three UInt32 messages, a byte,
		// three 2-byte function entries and a final byte.
		sd.Lv = br.ReadUInt16();
		sd.Msg1 = br.ReadUInt32();
		sd.Msg2 = br.ReadUInt32();
		sd.Msg3 = br.ReadUInt32();
		sd.OpenSkill = br.ReadByte();
		sd.OpenFunctionAy = new sLvUpTeachType[3];

		for (int i = 0; i < 3; i++)
		{
			ReadsLvUpTeachType(br, ref sd.OpenFunctionAy[i]);
		}

		sd.NextFunction = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 22 × count.
	/// </summary>
	public static sLvUpGuideType[] ReadsLvUpGuideTypeArray(byte[] tdata)
	{
		sLvUpGuideType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sLvUpGuideType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsLvUpGuideType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sLvUpGuideType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsCollection(BinaryReader br, ref sCollection sd)
	{
		// A collection record is 32 flat bytes: Name and Msg are UInt32, and the rest are UInt16
		// or single bytes.
		sd.Idx = br.ReadUInt16();
		sd.SceneNo = br.ReadUInt16();
		sd.ShowNo = br.ReadByte();
		sd.Name = br.ReadUInt32();
		sd.ItemNo = br.ReadUInt16();
		sd.ItemNum = br.ReadUInt16();
		sd.Msg = br.ReadUInt32();
		sd.Prize = br.ReadUInt16();
		sd.GetFlag = br.ReadUInt16();
		sd.ShowKind = br.ReadByte();
		sd.LocalKind = br.ReadByte();
		sd.MobileKind = br.ReadByte();
		sd.MoveIdx = br.ReadUInt16();
		sd.VIPLimet = br.ReadByte();
		sd.ResetIdx = br.ReadByte();
		sd.DayFlag = br.ReadUInt16();
		sd.DayDynamic = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 32 × count.
	/// </summary>
	public static sCollection[] ReadsCollectionArray(byte[] tdata)
	{
		sCollection[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sCollection[length];

				for (int i = 0; i < length; i++)
				{
					ReadsCollection(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sCollection error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsMainBtnType(BinaryReader br, ref sMainBtnType sd)
	{
		// A main-button record is 17 bytes: a byte index, a UInt32 name, a UInt16 picture, four
		// bytes, two UInt16, then two bytes.
		sd.Idx = br.ReadByte();
		sd.Name = br.ReadUInt32();
		sd.PicNo = br.ReadUInt16();
		sd.OpenNo = br.ReadByte();
		sd.OpenKind = br.ReadByte();
		sd.PlaceKind = br.ReadByte();
        sd.PlaceOrder = br.ReadByte();
		sd.OpenLv = br.ReadUInt16();
		sd.OpenFlag = br.ReadUInt16();
		sd.HideFlag = br.ReadByte();
		sd.IOSFlag = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 17 × count.
	/// </summary>
	public static sMainBtnType[] ReadsMainBtnTypeArray(byte[] tdata)
	{
		sMainBtnType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sMainBtnType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsMainBtnType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sMainBtnType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsClassSkill(BinaryReader br, ref sClassSkill sd)
	{
		// A class-skill record is 28 bytes and ends with nine UInt16 spend values (18 bytes), all
		// always read.
		sd.Idx = br.ReadUInt16();
		sd.ClassKind = br.ReadByte();
		sd.Sort = br.ReadByte();
		sd.SkillKind = br.ReadByte();
		sd.SkillNo = br.ReadUInt16();
		sd.SkillMaxLv = br.ReadByte();
		sd.LockLv = br.ReadUInt16();
		sd.SpendAy = new ushort[9];

		for (int i = 0; i < 9; i++)
		{
			sd.SpendAy[i] = br.ReadUInt16();
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 28 × count.
	/// </summary>
	public static sClassSkill[] ReadsClassSkillArray(byte[] tdata)
	{
		sClassSkill[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sClassSkill[length];

				for (int i = 0; i < length; i++)
				{
					ReadsClassSkill(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sClassSkill error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsCardType(BinaryReader br, ref sCardType sd)
	{
		// A card record is 44 bytes: an 8-byte header, then four 9-byte effects. Each effect is
		// two 3-byte attributes, a UInt16 and a byte.
		sd.Index = br.ReadByte();
		sd.SortIdx = br.ReadByte();
		sd.Flag = br.ReadUInt16();
		sd.Country = br.ReadByte();
		sd.WarriorID = br.ReadUInt16();
		sd.Genre = br.ReadByte();
		sd.Effects = new sCardEffect[4];

		for (int i = 0; i < 4; i++)
		{
			ReadsCardEffect(br, ref sd.Effects[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 44 × count.
	/// </summary>
	public static sCardType[] ReadsCardTypeArray(byte[] tdata)
	{
		sCardType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sCardType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsCardType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sCardType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsCardCombin(BinaryReader br, ref sCardCombin sd)
	{
		// A card-combination record is 35 bytes: two bytes, two UInt32, a UInt16 icon, five UInt16
		// ids, a country byte and four 3-byte attributes.
		sd.Index = br.ReadByte();
		sd.SortIdx = br.ReadByte();
		sd.Name = br.ReadUInt32();
		sd.Biography = br.ReadUInt32();
		sd.Icon = br.ReadUInt16();
		sd.IDs = new ushort[5];

		for (int i = 0; i < 5; i++)
		{
			sd.IDs[i] = br.ReadUInt16();
		}

		sd.Country = br.ReadByte();
		sd.Attrs = new sAddAttr[4];

		for (int i = 0; i < 4; i++)
		{
			ReadsAddAttr(br, ref sd.Attrs[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 35 × count.
	/// </summary>
	public static sCardCombin[] ReadsCardCombinArray(byte[] tdata)
	{
		sCardCombin[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sCardCombin[length];

				for (int i = 0; i < length; i++)
				{
					ReadsCardCombin(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sCardCombin error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsCardSocre(BinaryReader br, ref sCardSocre sd)
	{
		// A card-score record is 11 bytes: a UInt16 score and three 3-byte attributes.
		sd.Socre = br.ReadUInt16();
		sd.Attrs = new sAddAttr[3];

		for (int i = 0; i < 3; i++)
		{
			ReadsAddAttr(br, ref sd.Attrs[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 11 × count.
	/// </summary>
	public static sCardSocre[] ReadsCardSocreArray(byte[] tdata)
	{
		sCardSocre[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sCardSocre[length];

				for (int i = 0; i < length; i++)
				{
					ReadsCardSocre(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sCardSocre error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsWarriorStar(BinaryReader br, ref sWarriorStar sd)
	{
		// A warrior-star record is 15 bytes: a byte id, a UInt16 addition and four 3-byte items,
		// read with the same item reader as the rank table.
		sd.ID = br.ReadByte();
		sd.Addition = br.ReadUInt16();
		sd.Item = new sRankItem[4];

		for (int i = 0; i < 4; i++)
		{
			ReadsRankItem(br, ref sd.Item[i]);
		}
	}

	/// <summary>
	/// The buffer length must equal 4 + 15 × count.
	/// </summary>
	public static sWarriorStar[] ReadsWarriorStarArray(byte[] tdata)
	{
		sWarriorStar[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sWarriorStar[length];

				for (int i = 0; i < length; i++)
				{
					ReadsWarriorStar(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sWarriorStar error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsTeachVoiceType(BinaryReader br, ref sTeachVoiceType sd)
	{
		// A teach-voice record is 8 bytes: a UInt32 string number followed by two UInt16 voice
		// ids.
		sd.StringNo = br.ReadUInt32();
		sd.MVoice = br.ReadUInt16();
		sd.FVoice = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 8 × count.
	/// </summary>
	public static sTeachVoiceType[] ReadsTeachVoiceTypeArray(byte[] tdata)
	{
		sTeachVoiceType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sTeachVoiceType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsTeachVoiceType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sTeachVoiceType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsWarriorSupport(BinaryReader br, ref sWarriorSupport sd)
	{
		// A warrior-support record is 15 bytes: a byte id, a UInt32 name, a rate byte, two 3-byte
		// effects, a camp byte and a UInt16 group.
		sd.ID = br.ReadByte();
		sd.Name = br.ReadUInt32();
		sd.Rate = br.ReadByte();
		sd.Effect = new sRankEffect[2];

		for (int i = 0; i < 2; i++)
		{
			ReadsRankEffect(br, ref sd.Effect[i]);
		}

		sd.Camp = br.ReadByte();
		sd.WarriorGroup = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 15 × count.
	/// </summary>
	public static sWarriorSupport[] ReadsWarriorSupportArray(byte[] tdata)
	{
		sWarriorSupport[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sWarriorSupport[length];

				for (int i = 0; i < length; i++)
				{
					ReadsWarriorSupport(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sWarriorSupport error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsReddotInfo(BinaryReader br, ref sReddotInfo sd)
	{
		// A red-dot record is 29 bytes. The kind byte is cast to EGameGuideKind without a check,
		// and four UInt32 fields are spread through the record.
		sd.index = br.ReadByte();
		sd.kind = (EGameGuideKind)br.ReadByte();
		sd.infoID = br.ReadUInt32();
		sd.materialKind = br.ReadByte();
		sd.materialID = br.ReadUInt16();
		sd.levelLimit = br.ReadUInt16();
		sd.vipLimit = br.ReadByte();
		sd.flagLimit = br.ReadUInt16();
		sd.reddotCheckKind = br.ReadUInt16();
		sd.prizeID = br.ReadUInt32();
		sd.missionInfo = br.ReadUInt32();
		sd.modelActID = br.ReadByte();
		sd.eventID = br.ReadUInt32();
	}

	/// <summary>
	/// The buffer length must equal 4 + 29 × count.
	/// </summary>
	public static sReddotInfo[] ReadsReddotInfoArray(byte[] tdata)
	{
		sReddotInfo[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sReddotInfo[length];

				for (int i = 0; i < length; i++)
				{
					ReadsReddotInfo(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sReddotInfo error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsCashFlowData(BinaryReader br, ref sCashFlowData sd)
	{
		// A cash-flow record is 40 bytes: 19 bytes of fields, four UInt32 explanations, two raw
		// bytes, a UInt16 and a version byte.
		sd.Idx = br.ReadByte();
		sd.Price = br.ReadUInt16();
		sd.Flag = br.ReadUInt16();
		sd.NameNo = br.ReadUInt32();
		sd.CashFlowIdx = br.ReadUInt16();
		sd.Kind = br.ReadByte();
		sd.MyCardDisPlay = br.ReadUInt16();
		sd.AlipayDisPlay = br.ReadUInt16();
		sd.NineCardDisPlay = br.ReadUInt16();
		sd.Switch = br.ReadByte();
		sd.ExplanationAy = new uint[4];

		for (int i = 0; i < 4; i++)
		{
			sd.ExplanationAy[i] = br.ReadUInt32();
		}

		sd.SharedParameterAy = new byte[2];

		for (int i = 0; i < 2; i++)
		{
			sd.SharedParameterAy[i] = br.ReadByte();
		}

		sd.PicNo = br.ReadUInt16();
		sd.Version = br.ReadByte();
	}

	/// <summary>
	/// The buffer length must equal 4 + 40 × count.
	/// </summary>
	public static sCashFlowData[] ReadsCashFlowDataArray(byte[] tdata)
	{
		sCashFlowData[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sCashFlowData[length];

				for (int i = 0; i < length; i++)
				{
					ReadsCashFlowData(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sCashFlowData error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsPickingType(BinaryReader br, ref sPickingType sd)
	{
		// A picking record is 8 bytes: UInt16, UInt32, UInt16.
		sd.Index = br.ReadUInt16();
		sd.Name = br.ReadUInt32();
		sd.Appear = br.ReadUInt16();
	}

	/// <summary>
	/// The buffer length must equal 4 + 8 × count.
	/// </summary>
	public static sPickingType[] ReadsPickingTypeArray(byte[] tdata)
	{
		sPickingType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sPickingType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsPickingType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sPickingType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------

	public static void ReadsBingoItemType(BinaryReader br, ref sBingoItemType sd)
	{
		// A bingo-item record is 8 bytes: two single bytes, a UInt16 item and a UInt32 amount.
		sd.Idx = br.ReadByte();
		sd.Kind = br.ReadByte();
		sd.ItemID = br.ReadUInt16();
		sd.ItemNum = br.ReadUInt32();
	}

	/// <summary>
	/// The buffer length must equal 4 + 8 × count.
	/// </summary>
	public static sBingoItemType[] ReadsBingoItemTypeArray(byte[] tdata)
	{
		sBingoItemType[] tArray = null;

		using (MemoryStream ms = new MemoryStream(tdata))
		{
			using (BinaryReader br = new BinaryReader(ms, System.Text.Encoding.Unicode))
			{
				int length = br.ReadInt32();
				tArray = new sBingoItemType[length];

				for (int i = 0; i < length; i++)
				{
					ReadsBingoItemType(br, ref tArray[i]);
				}

				if (br.BaseStream.Position != br.BaseStream.Length)
				{
					throw new System.Exception("read sBingoItemType error");
				}
			}
		}

		return tArray;
	}
	//-------------------------------------------------------------------------
	//STRUCT READ

	public static void ReadsEventOperation(BinaryReader br, ref sEventOperation sd)
	{
		// An event operation is 6 bytes: three start/end byte pairs, each read start first.
		sd.ConditionStart = br.ReadByte();
		sd.ConditionEnd = br.ReadByte();
		sd.ProcessStart = br.ReadByte();
		sd.ProcessEnd = br.ReadByte();
		sd.AntiProcessStart = br.ReadByte();
		sd.AntiProcessEnd = br.ReadByte();
	}

	public static void ReadsEventValue(BinaryReader br, ref sEventValue sd)
	{
		// A value row is exactly 31 signed Int32 values (124 bytes), in an array allocated fresh
		// on every call.
		sd.ValueAy = new int[31];

		for (int i = 0; i < 31; i++)
		{
			sd.ValueAy[i] = br.ReadInt32();
		}
	}

	public static void ReadsTransformData(BinaryReader br, ref sTransformData sd)
	{
		// A transform is 12 bytes: three signed Int32, in the order X, Y, Z.
		sd.X = br.ReadInt32();
		sd.Y = br.ReadInt32();
		sd.Z = br.ReadInt32();
	}

	public static void ReadsProperty(BinaryReader br, ref sProperty sd)
	{
		// A property block is 10 bytes: five UInt16 in fixed order. The warrior reader calls this
		// three times per record.
		sd.STR = br.ReadUInt16();
		sd.INT = br.ReadUInt16();
		sd.LED = br.ReadUInt16();
		sd.POL = br.ReadUInt16();
		sd.SEP = br.ReadUInt16();
	}

	public static void ReadsSkillLight(BinaryReader br, ref sSkillLight sd)
	{
		// A skill light is 3 bytes: a UInt16 id and a byte.
		sd.ID = br.ReadUInt16();
		sd.Space = br.ReadByte();
	}

	public static void ReadsEffectColumn(BinaryReader br, ref sEffectColumn sd)
	{
		// An effect column is 11 bytes: a byte id and five UInt16 values.
		sd.ID = br.ReadByte();
		sd.Column1 = br.ReadUInt16();
		sd.Column2 = br.ReadUInt16();
		sd.Column3 = br.ReadUInt16();
		sd.Column4 = br.ReadUInt16();
		sd.Column5 = br.ReadUInt16();
	}

	public static void ReadsBaseValue(BinaryReader br, ref sBaseValue sd)
	{
		// A base value is 5 bytes. UpBound is stored before DnBound, and nothing checks how the
		// two compare.
		sd.Kind = br.ReadByte();
		sd.UpBound = br.ReadUInt16();
		sd.DnBound = br.ReadUInt16();
	}

	public static void ReadsAddAttr(BinaryReader br, ref sAddAttr sd)
	{
		// An added attribute is 3 bytes: a byte kind then a UInt16 value. The item, card
		// combination, card score and card effect readers all use it.
		sd.Kind = br.ReadByte();
		sd.Value = br.ReadUInt16();
	}

	public static void ReadsFeatures(BinaryReader br, ref sFeatures sd)
	{
		// A feature has the same 3-byte shape as an added attribute but fills an sFeatures.
		sd.Kind = br.ReadByte();
		sd.Value = br.ReadUInt16();
	}

	public static void ReadsPrizeReward(BinaryReader br, ref sPrizeReward sd)
	{
		// A prize reward is 6 bytes: a UInt16 item id and a UInt32 amount.
		sd.ItemID = br.ReadUInt16();
		sd.Num = br.ReadUInt32();
	}

	public static void ReadsSpeak(BinaryReader br, ref sSpeak sd)
	{
		// A speech entry is 32 bytes: four bytes, three of them cast to enums without checks, then
		// seven UInt32 text ids.
		sd.Speaker = (ESpeaker)br.ReadByte();
		sd.Act = (EActNumber)br.ReadByte();
		sd.Mode = br.ReadByte();
		sd.Location = (EModelLocation)br.ReadByte();
		sd.TextID = new uint[7];

		for (int i = 0; i < 7; i++)
		{
			sd.TextID[i] = br.ReadUInt32();
		}
	}

	public static void ReadsPosition(BinaryReader br, ref sPosition sd)
	{
		// A position is 8 bytes: signed Int32 X then Y. The client grow, floor, client device,
		// world map town and visibility readers use it.
		sd.X = br.ReadInt32();
		sd.Y = br.ReadInt32();
	}

	public static void ReadsSeeFlag(BinaryReader br, ref sSeeFlag sd)
	{
		// A visibility entry is 20 bytes: an 8-byte position followed by six UInt16 flag fields.
		ReadsPosition(br, ref sd.SeePos);
		sd.NoDynFlagID = br.ReadUInt16();
		sd.DynFlagID = br.ReadUInt16();
		sd.DynRangeA = br.ReadUInt16();
		sd.DynRangeB = br.ReadUInt16();
		sd.NoFlagID = br.ReadUInt16();
		sd.FlagID = br.ReadUInt16();
	}

	public static void ReadsStageNpc(BinaryReader br, ref sStageNpc sd)
	{
		// A stage NPC is 26 bytes: two UInt16 ids, five UInt32 values and a UInt16 speed.
		sd.ID = br.ReadUInt16();
		sd.NpcValueID = br.ReadUInt16();
		sd.DeadEvent = br.ReadUInt32();
		sd.Attack = br.ReadUInt32();
		sd.MagicAtk = br.ReadUInt32();
		sd.MaxHP = br.ReadUInt32();
		sd.Defense = br.ReadUInt32();
		sd.Speed = br.ReadUInt16();
	}

	public static void ReadsMissionCondition(BinaryReader br, ref sMissionCondition sd)
	{
		// A mission condition is 21 bytes. TitleID and TaskID are signed Int32, and Kind is an
		// unchecked EMission cast.
		sd.FlagID = br.ReadUInt16();
		sd.TitleID = br.ReadInt32();
		sd.TaskID = br.ReadInt32();
		sd.Kind = (EMission)br.ReadByte();
		sd.Lv = br.ReadUInt16();
		sd.Kind2 = br.ReadByte();
		sd.Num = br.ReadByte();
		sd.TimeFlag = br.ReadUInt16();
		sd.CompleteFlag = br.ReadUInt16();
		sd.PresetFlag = br.ReadUInt16();
	}

	public static void ReadsMissionStepStorage(BinaryReader br, ref sMissionStepStorage sd)
	{
		// The step header is read first, then StoryNpcCount. That count does not limit the five
		// path entries read after it.
		ReadsMissionStepData(br, ref sd.BaseData);
		sd.StoryNpcCount = br.ReadInt32();
		sd.PathFindNpcAy = new sPathFindNpcStorage[5];

		for (int i = 0; i < 5; i++)
		{
			ReadsPathFindNpcStorage(br, ref sd.PathFindNpcAy[i]);
		}
	}

	public static void ReadsMissionPrize(BinaryReader br, ref sMissionPrize sd)
	{
		// A mission prize is 7 bytes: a UInt16 item, a UInt32 amount and a kind byte.
		sd.ItemID = br.ReadUInt16();
		sd.Num = br.ReadUInt32();
		sd.Kind = br.ReadByte();
	}

	public static void ReadsNpcSkill(BinaryReader br, ref sNpcSkill sd)
	{
		// An NPC skill is 7 bytes: a UInt16 id, a byte and a UInt32 message number.
		sd.ID = br.ReadUInt16();
		sd.MsgTime = br.ReadByte();
		sd.MsgNo = br.ReadUInt32();
	}

	public static void ReadsMineBattle(BinaryReader br, ref sMineBattle sd)
	{
		// A mine battle is 5 bytes: a rate byte and two UInt16 battle ids.
		sd.typeRate = br.ReadByte();
		sd.DaySimpleBattleID = br.ReadUInt16();
		sd.NightSimpleBattleID = br.ReadUInt16();
	}

	public static void ReadsAIRequest(BinaryReader br, ref sAIRequest sd)
	{
		// An AI request is 3 bytes: a byte kind and a UInt16 value.
		sd.Kind = br.ReadByte();
		sd.Value = br.ReadUInt16();
	}

	public static void ReadsSimplebattleData(BinaryReader br, ref sSimplebattleData sd)
	{
		// A simple-battle entry is 4 bytes: two UInt16 ids.
		sd.NpcID = br.ReadUInt16();
		sd.NpcValueID = br.ReadUInt16();
	}

	public static void ReadsEffectSound(BinaryReader br, ref sEffectSound sd)
	{
		// An effect sound is 4 bytes: a UInt16 sound id and a UInt16 delay.
		sd.SoundID = br.ReadUInt16();
		sd.DelayTime = br.ReadUInt16();
	}

	public static void ReadsStoreTime(BinaryReader br, ref sStoreTime sd)
	{
		// A store time is 5 bytes: a UInt16 year then month, day and hour bytes. No minutes are
		// stored, and the values are not checked against a calendar.
		sd.Year = br.ReadUInt16();
		sd.Month = br.ReadByte();
		sd.Day = br.ReadByte();
		sd.Hour = br.ReadByte();
	}

	public static void ReadsTweenedItem(BinaryReader br, ref sTweenedItem sd)
	{
		// A tweened item is 77 bytes: two UInt16, an Int32 duration, two points of three Int32
		// coordinates, five enum bytes and ten Int32 parameters.
		sd.Sceneindex = br.ReadUInt16();
		sd.targetindex = br.ReadUInt16();
		sd.duration = br.ReadInt32();
		sd.x1 = br.ReadInt32();
		sd.y1 = br.ReadInt32();
		sd.z1 = br.ReadInt32();
		sd.x2 = br.ReadInt32();
		sd.y2 = br.ReadInt32();
		sd.z2 = br.ReadInt32();
		// RoleKind and TargetKind are both cast to ETweenTargetKind. None of the five enum casts
		// here is checked.
		sd.RoleKind = (ETweenTargetKind)br.ReadByte();
		sd.TargetKind = (ETweenTargetKind)br.ReadByte();
		sd.TweenActionKind = (ETweenActionKind)br.ReadByte();
		sd.TweenActionCustomKind = (ETweenActionCustomKind)br.ReadByte();
		sd.AddKind = (ETweenAddKind)br.ReadByte();
		sd.param = new int[10];
		for (int i = 0; i < 10; i++)
		{
			sd.param[i] = br.ReadInt32();
		} 
	}

	public static void ReadsGrowRate(BinaryReader br, ref sGrowRate sd)
	{
		// A grow rate is 3 bytes: a UInt16 rate and a byte count.
		sd.Rate = br.ReadUInt16();
		sd.ItemNum = br.ReadByte();
	}

	public static void ReadsGrowItemData(BinaryReader br, ref sGrowItemData sd)
	{
		// A grow-item entry is 16 bytes: two bytes, three UInt32 and a UInt16.
		sd.ItemRate = br.ReadByte();
		sd.ItemNum = br.ReadByte();
		sd.GetValue = br.ReadUInt32();
		sd.NeedValue = br.ReadUInt32();
		sd.MoneyCost = br.ReadUInt32();
		sd.Coefficient = br.ReadUInt16();
	}

	public static void ReadsCelLabel(BinaryReader br, ref sCelLabel sd)
	{
		// A label is a UInt32 text id followed by a rect transform, at least 25 bytes.
		sd.TextInfo = br.ReadUInt32();
		ReadsCelRectTransform(br, ref sd.Unit);
	}

	public static void ReadsCelSprite(BinaryReader br, ref sCelSprite sd)
	{
		// A sprite's name string comes first, then a type byte, then the rect transform: 24 bytes
		// plus the name and parent text.
		int length = br.ReadUInt16();
		var temps = br.ReadBytes(length);
		sd.SpriteName = System.Text.Encoding.Unicode.GetString(temps);
		sd.SpriteType = br.ReadByte();
		ReadsCelRectTransform(br, ref sd.Unit);
	}

	public static void ReadsCelItem(BinaryReader br, ref sCelItem sd)
	{
		// An item element has the same layout as ReadsCelSprite but fills an sCelItem.
		int length = br.ReadUInt16();
		var temps = br.ReadBytes(length);
		sd.SpriteName = System.Text.Encoding.Unicode.GetString(temps);
		sd.SpriteType = br.ReadByte();
		ReadsCelRectTransform(br, ref sd.Unit);
	}

	public static void ReadsCelRawImage(BinaryReader br, ref sCelRawImage sd)
	{
		// A raw image is laid out like a sprite without the type byte: 23 bytes plus the name and
		// parent text.
		int length = br.ReadUInt16();
		var temps = br.ReadBytes(length);
		sd.SpriteName = System.Text.Encoding.Unicode.GetString(temps);
		ReadsCelRectTransform(br, ref sd.Unit);
	}

	public static void ReadsCelMask(BinaryReader br, ref sCelMask sd)
	{
		// A mask has the same layout as a raw image: 23 bytes plus text.
		int length = br.ReadUInt16();
		var temps = br.ReadBytes(length);
		sd.SpriteName = System.Text.Encoding.Unicode.GetString(temps);
		ReadsCelRectTransform(br, ref sd.Unit);
	}

	public static void ReadsCelButton(BinaryReader br, ref sCelButton sd)
	{
		// A button's text id comes before its name string, and its type byte follows the name: 28
		// bytes plus text.
		sd.TextInfo = br.ReadUInt32();
		int length = br.ReadUInt16();
		var temps = br.ReadBytes(length);
		sd.SpriteName = System.Text.Encoding.Unicode.GetString(temps);
		sd.SpriteType = br.ReadByte();
		ReadsCelRectTransform(br, ref sd.Unit);
	}

	public static void ReadsRankEffect(BinaryReader br, ref sRankEffect sd)
	{
		// A rank effect is 3 bytes: a byte kind and a UInt16 value.
		sd.Kind = br.ReadByte();
		sd.Value = br.ReadUInt16();
	}

	public static void ReadsRankItem(BinaryReader br, ref sRankItem sd)
	{
		// A rank item is 3 bytes: a UInt16 id and a byte count.
		sd.ID = br.ReadUInt16();
		sd.Num = br.ReadByte();
	}

	public static void ReadsCompoundItemAy(BinaryReader br, ref sCompoundItemAy sd)
	{
		// A compound material entry is 4 bytes: a UInt16 id and a UInt16 amount.
		sd.ID = br.ReadUInt16();
		sd.Num = br.ReadUInt16();
	}

	public static void ReadsActPrizeInfo(BinaryReader br, ref sActPrizeInfo sd)
	{
		// An act prize info is 12 bytes: two UInt32 followed by two UInt16.
		sd.Value = br.ReadUInt32();
		sd.Explan = br.ReadUInt32();
		sd.PrizeID = br.ReadUInt16();
		sd.PrizeFlag = br.ReadUInt16();
	}

	public static void ReadsTrainingPorp(BinaryReader br, ref sTrainingPorp sd)
	{
		// A training entry is 2 bytes: a kind byte and an arrow byte.
		sd.Kind = br.ReadByte();
		sd.Arrow = br.ReadByte();
	}

	public static void ReadsTanlentRequire(BinaryReader br, ref sTanlentRequire sd)
	{
		// A talent requirement is 2 bytes: an id byte and a level byte.
		sd.Id = br.ReadByte();
		sd.Lv = br.ReadByte();
	}

	public static void ReadsDateForm(BinaryReader br, ref sDateForm sd)
	{
		// A date is 4 bytes: a UInt16 year then month and day bytes, with no calendar validation.
		sd.Year = br.ReadUInt16();
		sd.Month = br.ReadByte();
		sd.Day = br.ReadByte();
	}

	public static void ReadsTimePeriod(BinaryReader br, ref sTimePeriod sd)
	{
		// A time period is 4 bytes of start and end hour and minute, with no range checks.
		sd.StartHour = br.ReadByte();
		sd.StartMinute = br.ReadByte();
		sd.EndHour = br.ReadByte();
		sd.EndMinute = br.ReadByte();
	}

	public static void ReadsDynamicFlag(BinaryReader br, ref sDynamicFlag sd)
	{
		// A dynamic flag is 4 bytes: a UInt16 id and a UInt16 status.
		sd.ID = br.ReadUInt16();
		sd.Status = br.ReadUInt16();
	}

	public static void ReadsFormationEffect(BinaryReader br, ref sFormationEffect sd)
	{
		// A formation effect is 8 bytes: four single bytes, then two UInt16 values.
		sd.Target = br.ReadByte();
		sd.TargetKind = br.ReadByte();
		sd.ValueKind = br.ReadByte();
		sd.IsInc = br.ReadByte();
		sd.BaseValue = br.ReadUInt16();
		sd.UpValue = br.ReadUInt16();
	}

	public static void ReadsEquipmentSetValue(BinaryReader br, ref sEquipmentSetValue sd)
	{
		// An equipment-set value is 6 bytes: two pairs of a byte kind and a UInt16 value.
		sd.Kind01 = br.ReadByte();
		sd.Value01 = br.ReadUInt16();
		sd.Kind02 = br.ReadByte();
		sd.Value02 = br.ReadUInt16();
	}

	public static void ReadsLvUpTeachType(BinaryReader br, ref sLvUpTeachType sd)
	{
		// A level-up teach entry is 2 bytes: a function byte and a teach byte.
		sd.OpenFunction = br.ReadByte();
		sd.TeachNo = br.ReadByte();
	}

	public static void ReadsCardEffect(BinaryReader br, ref sCardEffect sd)
	{
		// A card effect is 9 bytes. Its two 3-byte attributes come first, followed by a UInt16
		// experience value and a score byte.
		sd.AddAttrs = new sAddAttr[2];

		for (int i = 0; i < 2; i++)
		{
			ReadsAddAttr(br, ref sd.AddAttrs[i]);
		}

		sd.NeedExp = br.ReadUInt16();
		sd.Socre = br.ReadByte();
	}

	public static void ReadsMissionStepData(BinaryReader br, ref sMissionStepData sd)
	{
		// A mission step header is four 4-byte fields; only StepPrompt is unsigned.
		sd.StepPrompt = br.ReadUInt32();
		sd.EventID = br.ReadInt32();
		sd.TriggerID = br.ReadInt32();
		sd.TaskTrack = br.ReadInt32();
	}

	public static void ReadsPathFindNpcStorage(BinaryReader br, ref sPathFindNpcStorage sd)
	{
		// A path-find entry is read as a UInt32 prompt, a UInt16 scene, two Int32 coordinates, a
		// byte, a UInt16 index, and a byte cast to EMissionHUD without a check.
		sd.Prompt = br.ReadUInt32();
		sd.SceneID = br.ReadUInt16();
		sd.X = br.ReadInt32();
		sd.Y = br.ReadInt32();
		sd.SearchKind = br.ReadByte();
		sd.SceneIndex = br.ReadUInt16();
		sd.Direction = (EMissionHUD)br.ReadByte();
	}

	public static void ReadsCelRectTransform(BinaryReader br, ref sCelRectTransform sd)
	{
		// A rect transform is 21 bytes plus its parent name. The UInt16-prefixed UTF-16 parent
		// comes first, then a UInt16 depth, an anchor byte and four signed Int32 for position and
		// size. Every Cel element reader ends with this call.
		int length = br.ReadUInt16();
		var temps = br.ReadBytes(length);
		sd.Parent = System.Text.Encoding.Unicode.GetString(temps);
		sd.Depth = br.ReadUInt16();
		sd.Anchor = br.ReadByte();
		sd.PosX = br.ReadInt32();
		sd.PosY = br.ReadInt32();
		sd.Width = br.ReadInt32();
		sd.Height = br.ReadInt32();
	}
}
