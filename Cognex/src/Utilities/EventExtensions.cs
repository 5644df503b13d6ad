using System;
using System.ComponentModel;

namespace Cognex.Utilities
{

	public static class EventExtensions
	{

    /// <summary>
    /// Raise a non-generic EventHandler from its delegate form, creating its
    /// EventArgs only when there is a subscriber
    /// </summary>
    public static void Raise(this EventHandler eventDelegate, object sender, Func<EventArgs> createArg)
    {
      if (eventDelegate != null)
      {
        eventDelegate(sender, createArg());
      }
    }

    /// <summary>
    /// Raise a non-generic EventHandler from its delegate form using its EventArgs
    /// </summary>
    public static void Raise(this EventHandler eventDelegate, object sender, EventArgs e)
    {
      if (eventDelegate != null)
      {
        eventDelegate(sender, e);
      }
    }

    /// <summary>
    /// Raise a closed-generic EventHandler from its delegate form, creating its
    /// EventArgs only when there is a subscriber
    /// </summary>
    public static void Raise<T>(this EventHandler<T> eventDelegate, object sender, Func<T> createArg) where T : EventArgs
    {
      if (eventDelegate != null)
      {
        eventDelegate(sender, createArg());
      }
    }

    /// <summary>
    /// Raise a closed-generic EventHandler from its delegate form using its EventArgs
    /// </summary>
    public static void Raise<T>(this EventHandler<T> eventDelegate, object sender, T e) where T : EventArgs
    {
      if (eventDelegate != null)
      {
        eventDelegate(sender, e);
      }
    }

    /// <summary>
    /// Raise a PropertyChangedEventHandler from its delegate form
    /// </summary>
    public static void Raise(this PropertyChangedEventHandler eventDelegate, object sender, string propertyName)
    {
      if (eventDelegate != null)
      {
        eventDelegate(sender, new PropertyChangedEventArgs(propertyName));
      }
    }
	}
}
