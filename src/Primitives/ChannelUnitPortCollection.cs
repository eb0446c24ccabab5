/*
 * Strongly typed list of ChannelUnitPort built on CollectionBase, where each typed member casts to
 * or from the untyped list so callers need no casts.
 */
#region using

using System;
using System.Collections;

#endregion

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public class ChannelUnitPortCollection: CollectionBase
    {
        public ChannelUnitPortCollection(){}
        
        public ChannelUnitPortCollection(ChannelUnitPort[] items)
        {
            // The constructor and AddRange write to InnerList, which skips the CollectionBase
            // OnInsert and OnValidate hooks that Add and Insert go through via List; a null array
            // makes ArrayList.AddRange throw ArgumentNullException.
            InnerList.AddRange(items);
        }
        
        public ChannelUnitPort this[int index]
        {
            get { return ((ChannelUnitPort)(List[index])); }
            set { List[index] = value; }
        }

        public int IndexOf(ChannelUnitPort item)
        {
            return (List.IndexOf(item));
        }

        public bool Contains(ChannelUnitPort item)
        {
            return (List.Contains(item));
        }

        public void Add(ChannelUnitPort item)
        {
            List.Add(item);
        }

        public void AddRange(ChannelUnitPort[] items)
        {
            InnerList.AddRange(items);
        }

        public void Insert(int index, ChannelUnitPort item)
        {
            List.Insert(index, item);
        }

        public void Remove(ChannelUnitPort item)
       {
            List.Remove(item);
       }

        public ChannelUnitPort[] ToArray()
        {
            // Returns a new array; the casts rely on every stored item being a ChannelUnitPort.
            return ((ChannelUnitPort[])(InnerList.ToArray(typeof(ChannelUnitPort))));
        }
    }
}
