namespace NetProto
{
	/// <summary>
	/// Main numbers of the protocol-table requests. Named NetProto.ProtoType where used, since the
	/// namespace ProtoType (event kinds) takes the bare name. No caller numbers the archive request;
	/// 12 is a main number no other request uses.
	/// </summary>
	public enum ProtoType : ushort
	{
		PTYPE_ARCHIVE_GETONE = 12,
	}
}
