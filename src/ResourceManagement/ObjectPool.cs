using System.Collections.Generic;

namespace ResourceManagement
{
	/// <summary>
	/// 对象池 用于对象的存储和复用; 闲置对象最多保留 maxSize 个, 超出的交给垃圾回收
	/// </summary>
	/// <typeparam name="T">对象类型</typeparam>
	public class ObjectPool<T> where T : class, new()
	{
		Stack<T> m_objectStack; //静止状态的对象存储区
		int m_maxSize;
		System.Action<T> m_resetAction; //对象重用时的操作
		System.Action<T> m_onetimeInitAction; //对象第一次被创建时的操作

		/// <summary>
		/// initialBufferSize only sets the stack's starting capacity; nothing is created in advance.
		/// </summary>
		public ObjectPool(int initialBufferSize, int maxSize, System.Action<T> ResetAction = null, System.Action<T> OnetimeInitAction = null)
		{
			m_objectStack = new Stack<T>(initialBufferSize);
			m_maxSize = maxSize;
			m_resetAction = ResetAction;
			m_onetimeInitAction = OnetimeInitAction;
		}

		/// <summary>
		/// 新建或重用对象; 重用时执行重用操作, 新建时执行一次性初始化
		/// </summary>
		public T New()
		{
			if (m_objectStack.Count > 0)
			{
				T obj = m_objectStack.Pop();
				if (m_resetAction != null)
				{
					m_resetAction(obj);
				}
				return obj;
			}

			T newObj = new T();
			if (m_onetimeInitAction != null)
			{
				m_onetimeInitAction(newObj);
			}
			return newObj;
		}

		/// <summary>
		/// 存储闲置对象; 池满时不再保留
		/// </summary>
		public void Store(T obj)
		{
			if (m_objectStack.Count < m_maxSize)
			{
				m_objectStack.Push(obj);
			}
		}
	}
}
