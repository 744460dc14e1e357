/*
 * A generic cache that loads assets by key through a subclass coroutine and counts how many users
 * share each one. AllocAsset either reuses a cached entry, waits for a load already in progress,
 * or starts a new load and records an estimated cost. Each entry sits in one of three linked lists
 * chosen by its release kind; use moves it to the back and a count that drops to zero moves it to
 * the front. Every 30th Update, while the total cost is above maxAssetCost, entries are evicted
 * from the list fronts: disposable first, then on-demand, then fixed. Each AllocAsset should be
 * balanced by a ReleaseAsset with the same delegate.
 */
using System.Collections;
using System.Collections.Generic;
namespace ResourceManagement
{
	using UnityEngine;

	/// <summary>
	/// 一个更通用的资源加载管理器
	/// 管理器会负责资源的加载和卸载
	/// 通常来说，使用管理器加载的资源都优先只使用管理器的资源加载模块
	/// </summary>
	/// <typeparam name="TKey"></typeparam>
	/// <typeparam name="TAsset"></typeparam>
	public class AssetManager<TKey, TAsset>
		: MonoBehaviourEx
		where TAsset : Object
	{
		/// <summary>
		/// 资源释放时触发这个回调
		/// 注意回调时无论资源是否引用计数, 都会回调该函数
		/// </summary>
		/// <param name="asset"></param>
		public delegate void OnAssetResign(AssetResource asset);

		/// <summary>
		/// Increases by one on each Update and stamps lastusedframe, which gives CheckLastUsedAsset
		/// its age measure.
		/// </summary>
		private int nowframe;			// 当前已经过的帧数
		/// <summary>
		/// Sum of EstimateAssetCost over cached entries. With the default cost of 1 it is simply
		/// the number of loaded assets.
		/// </summary>
		private int totalcost;			// 已经加载资源总开销, 通过虚函数EstimateAssetCost得到
		/// <summary>
		/// Counts from 0 up to min_alive_frame and then resets, so the budget check runs on frames
		/// 30, 60, 90 and so on.
		/// </summary>
		private int checktick;

		#region 资源指针链
		/// <summary>
		/// 常驻资源节点链表
		/// </summary>
		private DbLinkedList<AssetResource> fixedList
			= new DbLinkedList<AssetResource>();

		/// <summary>
		/// 动态资源节点链表
		/// </summary>
		private DbLinkedList<AssetResource> ondemandList
			= new DbLinkedList<AssetResource>();

		/// <summary>
		/// 临时资源节点链表
		/// </summary>
		private DbLinkedList<AssetResource> disposableList
			= new DbLinkedList<AssetResource>();
		#endregion		// 资源指针链

		/// <summary>
		/// 已经结载资源的管理字典表
		/// </summary>
		protected Dictionary<TKey, AssetResource> allocAssets = new Dictionary<TKey, AssetResource>();

		/// <summary>
		/// 已经申请过结载的资源字典表
		/// </summary>
		private Dictionary<TKey, CoroutineMgr.CoroutineEvent> loadingAssets
			= new Dictionary<TKey, CoroutineMgr.CoroutineEvent>();

		/// <summary>
		/// 加载资源过程中保持临时上下文的对象池
		/// </summary>
		private ObjectPool<AssetLoadResult> poolLoadRes
			= new ObjectPool<AssetLoadResult>(init_load_res, max_load_cache, null, null);

		/// <summary>
		/// 加载资源过程中保持临时上下文的对象池
		/// </summary>
		private ObjectPool<AssetResource> poolRes
			= new ObjectPool<AssetResource>(init_asset, max_asset_cache, null, null);

		/// <summary>
		/// 构造函数
		/// </summary>
		public AssetManager()
		{}

		#region 虚函数
		/// <summary>
		/// 获取资源加载函数
		/// 子类必须实现这个函数描述资源的加载方式
		/// AssetManage告诉外部获取资源的主要接口就是这个了
		/// </summary>
		/// <param name="key">资源的获取索引key</param>
		/// <param name="ldres">资源加载复杂可能有点长, 这个结构可以用来缓存一些临时的上下文数据</param>
		/// <param name="parameter">资源加载的临时参数</param>
		/// <returns>返回这个资源的加载过程, 返回null表示失败</returns>
		protected virtual IEnumerator GetAssetLoader(TKey key, AssetLoadResult ldres, object parameter = null)
		{
			// A null result makes AllocAsset fail at once with failedRes. A loader signals success
			// by setting isOK, asset and alloctype on ldres.
			return null;
		}

		/// <summary>
		/// 预估一个资源的开销数
		/// 这个函数的含义是估算这个资源在内存中占用了多少量
		/// 不管是文本，图片还是模型资源，通常来说资源所占用的内存和资源文件的大小都是有联系的
		/// 在重载这个函数时，可以简略估算基础开销值或者加上序列化资源的文件获取资源文件大小，或根据资源估算如模型上的顶点数等
		/// 不同资源之间的开销值应该可以互相参考，一个资源的开销值不代表其单位内存(如1M、1K），若资源A开销值是10，资源B开销值是100，那么可以认为资源B比资源A占用了10倍的内存
		/// </summary>
		/// <param name="key"></param>
		/// <param name="asset"></param>
		/// <returns></returns>
		protected virtual int EstimateAssetCost(TKey key, TAsset asset)
		{
			// Must return the same value for the same key and asset, because the cost is added at
			// load time and subtracted again, with a fresh call, at eviction.
			return 1;
		}
		#endregion	// 虚函数

		/// <summary>
		/// 管理器允许保留的最大资源开销总量
		/// </summary>
		public int maxAssetCost { get; set; }

		/// <summary>
		/// 直接使用已经载入到内存中的已有资源
		/// </summary>
		/// <param name="key"></param>
		/// <param name="rkd"></param>
		/// <param name="res"></param>
		/// <param name="dlgResign"></param>
		/// <returns></returns>
		protected bool UseLoadedAsset(
				TKey key,
				ResAllocKind rkd,
				out AssetResource res,
				OnAssetResign dlgResign)
		{
			// An entry moves only towards longer-lived kinds (Disposable to OnDemand to Fixed) and
			// never back. A Disposable request for an OnDemand entry therefore leaves it OnDemand.
			if (allocAssets.TryGetValue(key, out res))
			{
				// 更新使用计数信息
				if (rkd != res.allockind)
				{
					// 指针类型不是一致的话, 取最靠前的那一个
					switch (rkd)
					{
					case ResAllocKind.Fixed:
						// 常驻类型指针
						(res.allockind == ResAllocKind.OnDemand ? ondemandList : disposableList).Remove(res.node);
						// The kind is changed only after the node is removed, because the removal
						// picks its list from the old kind.
						res.allockind = rkd;
						res.node = fixedList.PushBack(res);
						break;
					case ResAllocKind.OnDemand:
						// 动态类型指针, 当已经有的指针类型不是常驻的时候替换这个指针类型
						if (res.allockind == ResAllocKind.Disposable)
						{
							disposableList.Remove(res.node);
							res.allockind = rkd;
							res.node = ondemandList.PushBack(res);
						}
						break;
					}
				}
				// Each successful reuse adds one user, so a matching ReleaseAsset is needed before
				// the entry can count as unused.
				res.usedcnt++;
				res.lastusedframe = nowframe;
				if (dlgResign != null)
				{
					// Delegates are added with +=, so registering the same delegate twice makes it
					// fire twice when the entry is released.
					res.register(dlgResign);
				}

				// 更新指针链表位置
				switch (res.allockind)
				{
				// Moving the entry to the back keeps recently used entries behind the ones that
				// eviction looks at first.
				case ResAllocKind.Fixed:
					fixedList.MoveBack(res.node);
					break;
				case ResAllocKind.OnDemand:
					ondemandList.MoveBack(res.node);
					break;
				case ResAllocKind.Disposable:
					disposableList.MoveBack(res.node);
					break;
				}
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// 分配一个资源
		/// </summary>
		/// <param name="key">资源索引</param>
		/// <param name="rkd">资源的释放类型</param>
		/// <param name="allocRes">返回资源的分配结果</param>
		/// <param name="dlgResign">当资源被释放时的资源回调函数</param>
		/// <param name="parameter">分配用的额外参数</param>
		/// <returns></returns>
		public IEnumerator AllocAsset(
				TKey key,
				ResAllocKind rkd,
				AllocAssetResult allocRes,
				OnAssetResign dlgResign,
				object parameter = null)
		{
			AssetResource res = null;

			// 如果该资源已经载入, 那么使用已经载入的资源
			if (UseLoadedAsset(key, rkd, out res, dlgResign))
			{
				allocRes.result = res;
				yield break;
			}

			// 如果该资源正在后台载入中, 那么等待
			CoroutineMgr.CoroutineEvent	evt;
			// A load for this key is in progress, so this caller waits on its event instead of
			// starting a second load. Once woken, it tries the cache again.
			if (loadingAssets.TryGetValue(key, out evt))
			{
				yield return evt;

				if (UseLoadedAsset(key, rkd, out res, dlgResign))
				{
					allocRes.result = res;
				}
				else
				{
					// failedRes is one shared entry whose asset stays null, so callers can check
					// result.isValid instead of testing for null.
					allocRes.result = failedRes;
				}
				yield break;
			}

			// 没有加载资源, 也没有正在载入资源, 那么准备申请加载资源
			AssetLoadResult ldres = poolLoadRes.New();
			IEnumerator loader = GetAssetLoader(key, ldres, parameter);
			if (loader == null)
			{
				// 载入资源获取迭代器失败
				allocRes.result = failedRes;
				ldres.Reset();
				poolLoadRes.Store(ldres);
				yield break;
			}

			// 开始加载资源, 加入加载字典表, 用来防止重复加载资源
			evt = CommonResources.eventPool.New();
			// The key is registered before the loader is first stepped, so any AllocAsset for the
			// same key during the load sees it and waits.
			loadingAssets.Add(key, evt);
			yield return loader;

			if (ldres.isOK)
			{
				// 成功读取资源, 放到资源管理器里面
				res = poolRes.New();
				res.allockind = rkd;
				res.alloctype = ldres.alloctype;
				res.usedcnt = 1;
				res.lastusedframe = nowframe;
				res.key = key;
				res.asset = ldres.asset;
				// The cost is added only for successful loads; failed loads leave totalcost
				// unchanged.
				totalcost += EstimateAssetCost(key, ldres.asset);
				if (dlgResign != null)
				{
					res.register(dlgResign);
				}

				// 根据指针释放类型的不同缓存插入不同的指针列表
				switch (rkd)
				{
				case ResAllocKind.Fixed:
					// 常驻资源
					res.node = fixedList.PushBack(res);
					break;
				case ResAllocKind.OnDemand:
					// 动态资源, 一般资源会尽量缓存在内存中至少30帧, 如果内存不够才会释放掉
					res.node = ondemandList.PushBack(res);
					break;
				case ResAllocKind.Disposable:
					// 临时资源, 这个类型资源会尽快释放, 用一次缓存30帧
					res.node = disposableList.PushBack(res);
					break;
				}

				// 插入资源管理字典表
				allocAssets.Add(key, res);
				allocRes.result = res;
			}
			else
			{
				// 读取资源失败
				allocRes.result = failedRes;
			}

			// The key is removed from loadingAssets in both the success and failure paths, so a
			// later AllocAsset after a failure starts a fresh load.
			loadingAssets.Remove(key);					// 结束读取资源, 移除正在加载资源字典表
			ldres.Reset();								// 取消加载上下文
			poolLoadRes.Store(ldres);					// 返回加载资源临时上下文

			// The event fires one frame later and only after the result is in allocAssets, so
			// woken waiters find the entry through UseLoadedAsset.
			yield return null;							// 等待1帧
			evt.TriggerAll();							// 触发等待这个资源事件的动作
			evt.Reset();
			CommonResources.eventPool.Store(evt);		// 返回等待这个资源事件
		}

		/// <summary>
		/// 释放一个资源的使用计数
		/// </summary>
		/// <param name="key">资源索引</param>
		/// <param name="dlgResign">需要取消注册的资源释放回调</param>
		public void ReleaseAsset(TKey key, OnAssetResign dlgResign)
		{
			AssetResource res = null;
			if (allocAssets.TryGetValue(key, out res))
			{
				// The count is lowered without a floor, and the entry stays cached; only an
				// eviction pass or UnloadUnusedAssets actually frees it.
				res.usedcnt--;
				res.lastusedframe = nowframe;
				if (dlgResign != null)
				{
					res.unregister(dlgResign);
				}

				// 不再使用的资源移到链表前端, 优先被释放
				if (res.usedcnt <= 0)
				{
					// Entries with no users go to the front of their list, so the eviction scans,
					// which stop at the first in-use entry, reach them first.
					switch (res.allockind)
					{
					case ResAllocKind.Fixed:
						fixedList.MoveFront(res.node);
						break;
					case ResAllocKind.OnDemand:
						ondemandList.MoveFront(res.node);
						break;
					case ResAllocKind.Disposable:
						disposableList.MoveFront(res.node);
						break;
					}
				}
			}
		}

		/// <summary>
		/// 标记资源在当前帧被使用
		/// </summary>
		/// <param name="key">资源索引</param>
		public void UseAssetNow(TKey key)
		{
			AssetResource res;
			if (allocAssets.TryGetValue(key, out res))
			{
				// Unlike AllocAsset, this changes neither the use count nor the kind. It only
				// refreshes the age and the position in the list.
				res.lastusedframe = nowframe;

				// 更新指针链表位置
				switch (res.allockind)
				{
				case ResAllocKind.Fixed:
					fixedList.MoveBack(res.node);
					break;
				case ResAllocKind.OnDemand:
					ondemandList.MoveBack(res.node);
					break;
				case ResAllocKind.Disposable:
					disposableList.MoveBack(res.node);
					break;
				}
			}
		}

		#region 临时上下文构造
		/// <summary>
		/// 加载资源过程上下文定义
		/// </summary>
		public class AssetLoadResult
		{
			public TAsset asset = null;						// 预留加载资源的上下文
			public ResAllocType alloctype = ResAllocType.None;
			public bool isOK = false;

			/// <summary>
			/// 构造函数
			/// </summary>
			public AssetLoadResult()
			{}

			/// <summary>
			/// 资源重用的初始化
			/// </summary>
			internal void Reset()
			{
				// Clears the loader's outputs so the pooled object starts the next load with isOK
				// false.
				asset = null;
				alloctype = ResAllocType.None;
				isOK = false;
			}
		}
		#endregion		// 临时上下文构造

		#region 管理器资源定义
		/// <summary>
		/// 资源对象
		/// </summary>
		public class AssetResource
		{
			public TKey key;			// 资源索引
			public TAsset asset;		// 资源上下文

			internal int usedcnt;						// 资源使用计数
			internal int lastusedframe;					// 最近被使用的帧数
			internal ResAllocKind allockind;			// 资源释放类型
			internal ResAllocType alloctype;			// 资源是在不同的加载环境中读取, 不同的读取环境需要不同的释放策略
			internal DbLinkedList<AssetResource>.ListNode node;		// 资源指针链节点

			internal event OnAssetResign onresign;		// 一组资源释放回调

			/// <summary>
			/// 构造函数
			/// </summary>
			public AssetResource()
			{}

			/// <summary>
			/// 获取资源是否有效
			/// </summary>
			public bool isValid
			{
				get
				{
					return asset != null;
				}
			}

			/// <summary>
			/// Release callbacks run first, while key and asset are still set, so they can tell
			/// which asset is going away.
			/// </summary>
			internal void Clear()
			{
				// 初始化操作
				if (onresign != null)
				{
					onresign(this);
				}

				if (asset != null)
				{
					// 释放资源上下文
					switch (alloctype)
					{
					// Resource loads go through Resources.UnloadAsset; Bundle loads are destroyed
					// with DestroyImmediate and allowDestroyingAssets set to true.
					case ResAllocType.Resource:
						Resources.UnloadAsset(asset);
						break;
					case ResAllocType.Prefab:
						// 预加载的资源无需释放
						break;
					case ResAllocType.Bundle:
						DestroyImmediate(asset, true);
						break;
					}
				}

				// Everything is reset so the object can go back to poolRes and be reused for
				// another key.
				usedcnt = 0;
				lastusedframe = 0;
				allockind = ResAllocKind.None;
				alloctype = ResAllocType.None;
				node = null;
				onresign = null;

				// 释放迭代器指针
				key = default(TKey);
				asset = null;
			}

			/// <summary>
			/// 为资源注册一个资源释放回调函数
			/// </summary>
			/// <param name="dlg"></param>
			internal void register(OnAssetResign dlg)
			{
				onresign += dlg;
			}

			/// <summary>
			/// 为资源取消注册一个资源释放回调函数
			/// </summary>
			/// <param name="dlg"></param>
			internal void unregister(OnAssetResign dlg)
			{
				onresign -= dlg;
			}
		}
		#endregion		// 管理器资源定义

		#region 常用常量定义
		private const int init_load_res = 100;			// 初始化加载缓存数量
		private const int max_load_cache = 200;			// 最大加载缓存数量
		private const int init_asset = 100;				// 初始化资源数量
		private const int max_asset_cache = 200;			// 加载资源缓存数量
		/// <summary>
		/// Used both as the budget-check interval and as the minimum age in frames before
		/// CheckLastUsedAsset may evict an entry.
		/// </summary>
		private const int min_alive_frame = 30;			// 没使用资源继续存活30帧, 等待被释放
		private const int mean_fps = 30;					// 设计游戏运行的fps帧数
		private const int max_async_load = 6;			// 最大异步数量
		#endregion	// 常用常量定义

		/// <summary>
		/// 默认加载失败的情况下资源总是返回一个默认资源
		/// 该资源会在当前游戏循环中一直存在
		/// </summary>
		private AssetResource failedRes = new AssetResource();

		/// <summary>
		/// 资源申请结果
		/// </summary>
		public class AllocAssetResult
		{
			/// <summary>
			/// Filled in by AllocAsset before it finishes; the result is a cached entry or
			/// failedRes, never null.
			/// </summary>
			public AssetResource result;																	// 预留申请资源结果
		}

		/// <summary>
		/// 资源管理器特殊的Update更新函数
		/// </summary>
		protected void Update()
		{
			nowframe++;														// 帧数增加
			checktick++;

			if (checktick == min_alive_frame)							// 每隔30帧检查一次资源开销
			{
				checktick = 0;
				// maxAssetCost starts at 0, so until it is set any loaded asset puts the total
				// over budget and unused entries are evicted on each check.
				if (totalcost > maxAssetCost)						// 资源占用大于资源申请上限, 释放没有使用中的资源
				{
					CheckUnusedAsset(disposableList);				// 检查临时资源
					if (totalcost > maxAssetCost)					// 检查是否还是超出上限
					{
						CheckUnusedAsset(ondemandList);				// 检查动态资源
						if (totalcost > maxAssetCost)				// 检查是否还是超出上限
						{
							CheckUnusedAsset(fixedList);			// 检查常驻资源
							if (totalcost > maxAssetCost)			// 检查是否还是超出上限
							{
								// The last two passes evict by age even when an entry still has
								// users. Fixed entries are never evicted this way.
								CheckLastUsedAsset(disposableList);	// 检查最近未使用的临时资源
								if (totalcost > maxAssetCost)		// 检查是否还是超出上限
								{
									CheckLastUsedAsset(ondemandList);	// 检查最近未使用的动态资源
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 检查没有使用的资源
		/// </summary>
		/// <param name="list"></param>
		private void CheckUnusedAsset(DbLinkedList<AssetResource> list)
		{
			DbLinkedList<AssetResource>.ListNode node = list.First;
			// Evicts only until the total is back within budget, so a list is not always emptied.
			while (list.IsValid(node) && totalcost > maxAssetCost)
			{
				AssetResource res = node.data;
				// This relies on ReleaseAsset having moved every unused entry to the front, so the
				// first in-use entry ends the scan.
				if (res.usedcnt <= 0)
				{
					// 移除未使用的资源
					allocAssets.Remove(res.key);
					totalcost -= EstimateAssetCost(res.key, res.asset);
					res.Clear();
					poolRes.Store(res);

					// The next node is read before the current one is removed, so the walk
					// continues after the removal.
					DbLinkedList<AssetResource>.ListNode freenode = node;
					node = node.next;
					list.Remove(freenode);
				}
				else
				{
					// 剩下的资源都是正在使用中的, 不释放
					break;
				}
			}
		}

		/// <summary>
		/// 检查最近没有使用的资源
		/// </summary>
		/// <param name="list"></param>
		private void CheckLastUsedAsset(DbLinkedList<AssetResource> list)
		{
			DbLinkedList<AssetResource>.ListNode node = list.First;
			while (list.IsValid(node) && totalcost > maxAssetCost)
			{
				AssetResource res = node.data;
				// An entry is old enough once more than 30 frames have passed since its last use.
				// For example, an entry last used at frame 100 becomes eligible from frame 131.
				if (nowframe > res.lastusedframe + min_alive_frame)
				{
					// 强制移除没有使用的资源, 哪怕它是正在使用的
					allocAssets.Remove(res.key);
					totalcost -= EstimateAssetCost(res.key, res.asset);
					res.Clear();
					poolRes.Store(res);

					DbLinkedList<AssetResource>.ListNode freenode = node;
					node = node.next;
					list.Remove(freenode);
				}
				else
				{
					// 剩下的资源都是最近使用过的, 不释放
					break;
				}
			}
		}

		/// <summary>
		/// 释放没有使用的资源
		/// </summary>
		/// <param name="list"></param>
		private void UnusedAsset(DbLinkedList<AssetResource> list)
		{
			// Same walk as CheckUnusedAsset but with no budget limit: it frees unused entries from
			// the front until the first in-use one.
			DbLinkedList<AssetResource>.ListNode node = list.First;
			while (list.IsValid(node))
			{
				AssetResource res = node.data;
				if (res.usedcnt <= 0)
				{
					// 移除未使用的资源
					allocAssets.Remove(res.key);
					totalcost -= EstimateAssetCost(res.key, res.asset);
					res.Clear();
					poolRes.Store(res);

					DbLinkedList<AssetResource>.ListNode freenode = node;
					node = node.next;
					list.Remove(freenode);
				}
				else
				{
					// 剩下的资源都是正在使用中的, 不释放
					break;
				}
			}
		}

		/// <summary>
		/// 丢弃没有使用的资源
		/// </summary>
		public void UnloadUnusedAssets()
		{
			// Frees unused entries from all three lists regardless of budget, including Fixed ones
			// whose count has dropped to zero.
			UnusedAsset(disposableList);
			UnusedAsset(ondemandList);
			UnusedAsset(fixedList);
		}
	}
}
