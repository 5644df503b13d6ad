/*
 * Keeps a linear undo/redo history of T values as BinaryFormatter snapshots, so each stored state
 * is a separate byte copy of the object. Push serializes a new state after the current one, drops
 * any redo tail, and discards the oldest snapshots once their total size passes the byte cap. Undo
 * and Redo move a cursor and deserialize the snapshot it lands on. Changes to CanUndo and CanRedo
 * are raised through PropertyChanged, and Suspend/Resume nest a counter that turns pushes into
 * no-ops.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;

namespace Cognex.Utilities
{
	public sealed class UndoBuffer<T> : INotifyPropertyChanged
	{
		static readonly BinaryFormatter formatter_ = new BinaryFormatter();

		readonly List<byte[]> undoBuffer_ = new List<byte[]>();
		/// <summary>
		/// Index of the snapshot matching the caller's current state; entries above it are redo
		/// states.
		/// </summary>
		int currentIndex_;
		/// <summary>
		/// Running total of the byte lengths of every stored snapshot, checked against
		/// maxUndoBytes_ when pushing.
		/// </summary>
		int undoBytes_;

		private const int maxUndoBytes_ = 1048576;

		public UndoBuffer()
		{
		}

		#region Undo/Redo crap
		//-------------------------------------------------------------------------------------
		public bool CanUndo
		{
			get
			{
				return currentIndex_ > 0;
			}
		}
		//-------------------------------------------------------------------------------------
		public bool CanRedo
		{
			get
			{
				return currentIndex_ < undoBuffer_.Count - 1;
			}
		}

		//-------------------------------------------------------------------------------------------------

		public T Undo()
		{
			// Callers must check CanUndo first, because at index 0 the decrement gives -1 and the
			// list indexer throws.
			currentIndex_--;
			if (currentIndex_ == 0)
			{
				OnPropertyChanged("CanUndo");
			}
			// Landing on Count-2 means the cursor just left the newest entry, so redo has become
			// possible.
			if (currentIndex_ == undoBuffer_.Count - 2)
			{
				OnPropertyChanged("CanRedo");
			}

			using (MemoryStream stream = new MemoryStream(undoBuffer_[currentIndex_]))
			{
				return (T)formatter_.Deserialize(stream);
			}
		}
		//-------------------------------------------------------------------------------------
		public T Redo()
		{
			currentIndex_++;
			if (currentIndex_ == 1)
			{
				OnPropertyChanged("CanUndo");
			}
			if (currentIndex_ == undoBuffer_.Count - 1)
			{
				OnPropertyChanged("CanRedo");
			}

			using (MemoryStream stream = new MemoryStream(undoBuffer_[currentIndex_]))
			{
				return (T)formatter_.Deserialize(stream);
			}
		}
		//-------------------------------------------------------------------------------------
		private void PushInternal(T obj)
		{
			// While any Suspend is outstanding, nothing is recorded.
			if (suspendCount_ > 0)
			{
				return;
			}

			int i;
			// Sizes of the redo entries are subtracted before they are removed, so undoBytes_
			// stays equal to the stored total.
			for (i = currentIndex_ + 1; i < undoBuffer_.Count; i++)
			{
				undoBytes_ -= undoBuffer_[i].Length;
			}
			if (currentIndex_ < undoBuffer_.Count - 1)
			{
				undoBuffer_.RemoveRange(currentIndex_ + 1, undoBuffer_.Count - 1 - currentIndex_);
			}
			byte[] arr;
			using (MemoryStream stream = new MemoryStream())
			{
				formatter_.Serialize(stream, obj);
				arr = stream.ToArray();
			}
			undoBuffer_.Add(arr);
			undoBytes_ += arr.Length;

			// Oldest snapshots go first, but two are always kept. With entries of 600 KB and 500
			// KB, pushing 300 KB makes 1.4 MB, so the 600 KB entry is dropped, leaving 800 KB.
			while (undoBytes_ > maxUndoBytes_ && undoBuffer_.Count > 2)
			{
				undoBytes_ -= undoBuffer_[0].Length;
				undoBuffer_.RemoveAt(0);
			}

			// Trimming shifts indexes, so the cursor is reset to the newest entry.
			currentIndex_ = undoBuffer_.Count - 1;
		}
		//-------------------------------------------------------------------------------------
		public void Push(T obj)
		{
			// Read before pushing, because PushInternal removes the redo tail.
			bool canRedo = CanRedo;
			PushInternal(obj);

			if (currentIndex_ == 1)
			{
				OnPropertyChanged("CanUndo");
			}
			if (canRedo)
			{
				OnPropertyChanged("CanRedo");
			}
		}

		//-------------------------------------------------------------------------------------
		public void Clear(T startObj)
		{
			bool canUndo = CanUndo;
			bool canRedo = CanRedo;

			undoBuffer_.Clear();
			undoBytes_ = 0;
			currentIndex_ = 0;

			// A null start leaves the history empty, so both CanUndo and CanRedo are false.
			if (startObj != null)
			{
				PushInternal(startObj);
			}

			if (canUndo)
			{
				OnPropertyChanged("CanUndo");
			}
			if (canRedo)
			{
				OnPropertyChanged("CanRedo");
			}
		}

		#endregion



		private int suspendCount_;
		public void Suspend()
		{
			// Calls nest, so every Suspend needs a matching Resume before pushes record again.
			suspendCount_++;
		}
		public void Resume()
		{
			suspendCount_--;
		}



        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propName)
        {
            PropertyChangedEventHandler c = PropertyChanged;
            if (c != null)
            {
                c(this, new PropertyChangedEventArgs(propName));
            }
        }

        #endregion
    }
}
