/*
 * Holds one static pool of coroutine events that AssetManager instances share, taking one event
 * per load and returning it afterwards.
 */
namespace ResourceManagement
{
	/// <summary>
	/// 一组内存共享、环境共享的资源池
	/// </summary>
	public static class CommonResources
	{
		/// <summary>
		/// 协程事件管理器
		/// </summary>
		public static ObjectPool<CoroutineMgr.CoroutineEvent> eventPool
			= new ObjectPool<CoroutineMgr.CoroutineEvent>(init_event, max_event_cached, null, null);

		private const int init_event = 32;				// 初始化协程时间缓存数
		private const int max_event_cached = 64;			// 最大协程事件缓存数
	}
}
