using System.Collections;
using System.Collections.Generic;

namespace ResourceManagement
{
	/// <summary>
	/// 对象池 用于对象的存储和复用 以避免频繁对象创建/销毁造成的堆内存的分配/释放
	/// </summary>
	/// <typeparam name="T">对象类型</typeparam>
	public class ObjectPoolWithReset<T> where T : class, IResetable, new ()
	{
		Stack<T> m_objectStack; //静止状态的对象存储区
		System.Action<T> m_resetAction; //对象重用时的操作
		System.Action<T> m_onetimeInitAction; //对象第一次被创建时的操作

		/// <summary>
		/// T:对象类型
		/// </summary>
		/// <param name="initialBufferSize"></param>
		/// <param name="ResetAction"></param>
		/// <param name="OnetimeInitAction"></param>
		public ObjectPoolWithReset(int initialBufferSize, System.Action<T> ResetAction,System.Action<T> OnetimeInitAction)
		{
			// The size only sets the stack's starting capacity. No objects are created in advance
			// and the pool has no upper limit.
			m_objectStack = new Stack<T>(initialBufferSize);
			m_resetAction = ResetAction;
			m_onetimeInitAction = OnetimeInitAction;
		}

		/// <summary>
		/// 新建或重用对象,当内存中无对象可用时,新建一个对象;当内存中有对象可用时,取出对象,并执行关联操作
		/// </summary>
		/// <returns></returns>
		public T New()
		{
			if (m_objectStack.Count > 0)
			{
				T obj = m_objectStack.Pop();
				// Reused objects get Reset and then the reset action. New objects get only the
				// one-time init.
				obj.Reset();
				if (m_resetAction != null)
				{
					m_resetAction(obj);
				}
				return obj;
			}

			//创建一个新对象
			T newObj = new T();
			if (m_onetimeInitAction != null) //一次性的初始化
			{ 
				m_onetimeInitAction(newObj);
			}
			return newObj;
		}

		/// <summary>
		/// 存储闲置对象
		/// </summary>
		/// <param name="obj"></param>
		public void Store(T obj)
		{
			// Nothing checks for duplicates. Storing the same object twice would hand it out to
			// two callers.
			m_objectStack.Push(obj);
		}
	}
}
