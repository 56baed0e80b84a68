/*
 * A BindingList that also keeps two hash maps from each item's Id and Key to its list index, kept
 * in step as items are inserted and removed. This makes Get(long) and Get(string) direct lookups, while the PropertyInfo
 * overloads scan the list in order. GetPrevious and GetNext find an item by Id and return its
 * neighbour in list order. WriteToExport wraps area and room collections in Areas and Rooms
 * elements and lets each item write itself.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    [System.Serializable]
    public class NodeObjectCollection<T> : BindingList<T> where T : INodeObject
    {
        /// <summary>
        /// Hold the list index of each Id and Key, shifted as items are inserted and removed.
        /// </summary>
        private Hashtable htIdList;
        private Hashtable htKeyList;

        public NodeObjectCollection()
        {
            this.htIdList = new Hashtable();
            this.htKeyList = new Hashtable();
        }

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            try
            {
                // Events whose indices are both -1, such as Reset, skip the map updates and go
                // straight to the base notification.
                if (e.NewIndex >= 0 || e.OldIndex >= 0)
                {
                    switch (e.ListChangedType)
                    {
                        // Additions and removals update the maps. Change events leave them as
                        // they are.
                        case ListChangedType.ItemAdded:
                            {
                                T obj = this[e.NewIndex];
                                ShiftIndices(this.htIdList, e.NewIndex, 1);
                                ShiftIndices(this.htKeyList, e.NewIndex, 1);
                                // Hashtable.Add throws ArgumentException for a duplicate Id or
                                // Key. The catch below shows the message in a MessageBox. The item
                                // stays in the list, and the map keeps the index of the earlier
                                // item.
                                this.htIdList.Add(obj.Id, e.NewIndex);
                                this.htKeyList.Add(obj.Key, e.NewIndex);
                                break;
                            }
                        case ListChangedType.ItemDeleted:
                            {
                                ShiftIndices(this.htIdList, e.NewIndex, -1);
                                ShiftIndices(this.htKeyList, e.NewIndex, -1);
                                break;
                            }
                        default:
                            break;
                    }
                }
            }
            catch (Exception mref)
            {
                ShowMessage(mref.Message);
            }
            finally
            {
                // Runs in every case, so ListChanged subscribers are notified even when map
                // updating failed.
                base.OnListChanged(e);
            }
        }

        /// <summary>
        /// Shows the message box in a method of its own, so that OnListChanged compiles where
        /// WinForms is not there (Linux) and only a failing add reaches WinForms.
        /// </summary>
        private static void ShowMessage(string message) => MessageBox.Show(message);

        private static void ShiftIndices(Hashtable table, int index, int delta)
        {
            foreach (object key in new ArrayList(table.Keys))
            {
                int stored = (int)table[key];
                if (delta < 0 && stored == index)
                {
                    table.Remove(key);
                }
                else if (stored >= index)
                {
                    table[key] = stored + delta;
                }
            }
        }

        protected override void ClearItems()
        {
            // The maps are emptied together with the list, so lookups after Clear return
            // default(T).
            this.htIdList.Clear();
            this.htKeyList.Clear();
            base.ClearItems();
        }

        /// <summary>
        /// Returns default(T) when the id is not mapped, which is null for reference types.
        /// Hashtable compares boxed keys with Equals, so a long argument matches only a stored key
        /// that is also a long.
        /// </summary>
        public T Get(long id)
        {
            T obj = default(T);

            if (this.htIdList.Contains(id))
            {
                int index = (int)this.htIdList[id];
                obj = this[index];
            }

            return obj;
        }

        public T Get(string key)
        {
            T obj = default(T);

            if (this.htKeyList.Contains(key))
            {
                int index = (int)this.htKeyList[key];
                obj = this[index];
            }

            return obj;
        }

        /// <summary>
        /// Scans in list order, reads the property through reflection for each item and returns the
        /// first match, or default(T) when none matches.
        /// </summary>
        public T Get(PropertyInfo property, object value)
        {
            T obj = default(T);

            foreach (T tempObj in this)
            {
                object propertyValue = property.GetValue(tempObj, null);
                if (propertyValue != null && propertyValue.Equals(value))
                {
                    obj = tempObj;
                    break;
                }
            }

            return obj;
        }

        public T Get(PropertyInfo property1, object value1, PropertyInfo property2, object value2, PropertyInfo property3, object value3, PropertyInfo property4, object value4, PropertyInfo property5, object value5)
        {
            T obj = default(T);

            foreach (T tempObj in this)
            {
                object obj1 = property1.GetValue(tempObj, null);
                object obj2 = property2.GetValue(tempObj, null);
                object obj3 = property3.GetValue(tempObj, null);
                object obj4 = property4.GetValue(tempObj, null);
                object obj5 = property5.GetValue(tempObj, null);

                // A property that reads null on an item never matches, so null cannot be searched
                // for. All five values must be equal on the same item.
                if (obj1 != null && obj2 != null && obj3 != null && obj4 != null && obj5 != null && obj1.Equals(value1) && obj2.Equals(value2) && obj3.Equals(value3) && obj4.Equals(value4) && obj5.Equals(value5))
                {
                    obj = tempObj;
                    break;
                }
            }

            return obj;
        }

        /// <summary>
        /// With the list A(1), B(2), C(3), GetPrevious(2) returns A. GetPrevious(1) returns
        /// default(T), as does an unknown id.
        /// </summary>
        public T GetPrevious(long id)
        {
            T previousObj = default(T);
            T obj = this.Get(id);

            if (obj != null)
            {
                int index = this.IndexOf(obj);
                if (index > 0)
                {
                    previousObj = this[index - 1];
                }
            }

            return previousObj;
        }

        public T GetNext(long id)
        {
            T nextObj = default(T);
            T obj = this.Get(id);

            if (obj != null)
            {
                int index = this.IndexOf(obj);
                // GetNext(3) on A(1), B(2), C(3) returns default(T), because C is the last item.
                if (index < (this.Count - 1))
                {
                    nextObj = this[index + 1];
                }
            }

            return nextObj;
        }

        /// <summary>
        /// The wrapper is added only when T is exactly AreaNode (Areas) or RoomNode (Rooms). An
        /// empty area collection still produces an empty Areas element. Other item types are
        /// written directly under the given parent.
        /// </summary>
        public void WriteToExport(XmlNode parentNode)
        {
            if (parentNode != null)
            {
                bool isAreaNodeCollection = false;
                if (typeof(T) == typeof(AreaNode))
                {
                    isAreaNodeCollection = true;
                }

                string nodeName = string.Empty;

                if (isAreaNodeCollection)
                {
                    nodeName = (EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Areas));
                }
                else if (typeof(T) == typeof(RoomNode))
                {
                    nodeName = (EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Rooms));
                }

                if (nodeName != string.Empty)
                {
                    XmlNode node = parentNode.OwnerDocument.CreateElement(nodeName);
                    parentNode.AppendChild(node);
                    parentNode = node;
                }

                foreach (T tempObj in this)
                {
                    tempObj.WriteToExport(parentNode);
                }
            }

        }
    }
}
