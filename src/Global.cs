/*
 * Lazily creates one shared Global under double-checked locking and exposes a MoneyChangeEvent
 * delegate that callers can set or invoke.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using Utils;

internal class Global
{
	static volatile Global m_instance;
	static object m_sync = new object();

	public Action MoneyChangeEvent;

	~Global()
	{

	}

	Global()
	{
	}

	public static Global Instance
	{
		get
		{
			if (m_instance == null)
			{
				lock (m_sync)
				{
					if (m_instance == null)
						m_instance = new Global();
				}
			}

			return m_instance;
		}
	}
}
