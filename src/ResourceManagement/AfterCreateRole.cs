namespace ResourceManagement
{
	/// <summary>
	/// Called when a role request has been filled (getter.Role is set).
	/// </summary>
	public delegate void AfterCreateRole(RoleGetter getter);
}
