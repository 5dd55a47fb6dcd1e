/*
 * Keeps file names ordered by a timestamp key so the name with the earliest timestamp comes out
 * first, and names sharing a timestamp leave in the order they were added. A SortedList maps each
 * distinct DateTime to a list of names. Dequeue takes the head of the first list and drops that
 * key once its list is empty.
 */
using System;
using System.Collections.Generic;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// 
    /// </summary>
    internal class DatePriorityQueue
    {
        /// <summary>
        /// 
        /// </summary>
        private SortedList<DateTime, List<string>> my_List;

        /// <summary>
        /// 
        /// </summary>
        public DatePriorityQueue()
        {
            my_List = new SortedList<DateTime, List<string>>();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="time"></param>
        /// <param name="fileName"></param>
        public void Enqueue(DateTime time, string fileName)
        {
            // A repeated timestamp appends to the existing list instead of adding a key, because
            // SortedList rejects duplicate keys.
            if (!my_List.ContainsKey(time))
            {
                my_List.Add(time, new List<string>() { fileName });
            }
            else
            {
                my_List[time].Add(fileName);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public String Dequeue()
        {
            if (my_List.Count > 0)
            {
                // Values[0] belongs to the smallest timestamp, so a name queued under 10:05 and
                // then one under 10:00 come out as the 10:00 one first.
                string output = my_List.Values[0][0];
                my_List.Values[0].RemoveAt(0);
                // Removing the emptied key keeps Values[0][0] valid for the next call.
                if (my_List.Values[0].Count <= 0)
                {
                    my_List.RemoveAt(0);
                }
                return output;
            }
            throw new InvalidOperationException("Queue is empty. Cannot dequeue.");
        }

        /// <summary>
        /// 
        /// </summary>
        public int Count
        {
            get
            {
                // Counts distinct timestamps, not names: two names queued under one timestamp give
                // 1.
                return my_List.Count;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Contains(String value)
        {
            // Linear scan over every name under every timestamp, compared with ordinal string
            // equality.
            foreach(KeyValuePair<DateTime, List<string>> entry in my_List)
            {
                foreach(String fileName in entry.Value)
                {
                    if (fileName == value) return true;
                }
            }

            return false;
        }
    }
}
