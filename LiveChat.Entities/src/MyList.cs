/*
 * Holds items in a singly linked list built by pushing onto the front and enumerates them from
 * head to tail. SortedList adds an in-place bubble sort for comparable items. The sort relinks
 * nodes instead of swapping their data, so it rewrites head and the next pointers directly. Person
 * supplies items that its IComparable implementation orders by avg at hundredths precision.
 */
using System;
using System.Collections.Generic;

namespace LiveChat.Entities
{
    public class MyList<T> : System.Collections.Generic.IEnumerable<T>
    {
        //功能：定义一个带有链表头（附加节点）的单链表，头结点的数据成员部不保存任何实际的数据值。此时，
        //last指向链表的尾节点（最后一个数据节点），current指向链表的当前节点（数据节点）
        protected class Node
        {
            /// <summary>
            /// This public field backs Next, and BubbleSort relinks nodes through it directly.
            /// </summary>
            public Node next;
            private T data;

            public Node(T t)
            {
                next = null;
                data = t;
            }

            public Node Next
            {
                get { return next; }
                set { next = value; }
            }

            public T Data
            {
                get { return data; }
                set { data = value; }
            }
        }
        
             
        /// <summary>
        /// Points to the first data node, or is null when the list is empty. AddHead makes each new
        /// item the head, so enumeration yields items in the reverse of the order they were added.
        /// </summary>
        protected Node head;  //链表头
        protected Node current;

        public MyList()
        {
            head = null;
        }

        public void AddHead(T t)
        {
            Node node = new Node(t);
            node.Next = head;
            head = node;
        }
        public IEnumerator<T> GetEnumerator()
        {
            // A local variable walks the list here, so enumerating never changes the current
            // field.
            Node current = head;
            while (current != null)
            {
                yield return current.Data;
                current = current.Next;
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
    public class SortedList<T> : MyList<T> where T : System.IComparable<T>
    {
        /// <summary>
        /// Each pass walks the whole list. When a node is larger than its successor, the two are
        /// relinked so that p stays on the larger value and moves right with it. For 3,1,2: 3
        /// passes 1 and head becomes 1, then 3 passes 2, giving 1,2,3. A second pass makes no swap,
        /// which ends the loop.
        /// </summary>
        public void BubbleSort()
        {
           
            // An empty list or a one-item list is already sorted.
            if (head == null || head.Next == null)
                return;
            bool swapped;
            do
            {
                //右边界，控制每次的排序范围(已经排序好的元素不用继续排序)
                Node pre = null; ;
                //左边界，控制每次的排序范围(已经排序好的元素不用继续排序)
                Node p = head;
                swapped = false;
                //p.next为右边界，当右边界为null时，这一次排序结束(为了防止出现先后位置不变的情况（如：4、5），最先开始分层的元素会在链表的末尾，而此时left=null)
                while (p.next != null)
                {
                    if (p.Data.CompareTo(p.next.Data) > 0)
                    {
                        Node q = p.next;
                        p.next = p.next.next;
                        q.next = p;
                        // With no predecessor, the node moved forward becomes the new head.
                        if (pre == null)
                            head = q;
                        else
                            pre.next = q;
                        //上移左边界
                        /*以序列5 8 4 9 0为例
                         * 首先（5  8）> 0，移动5成为8的后继，此时
                         * 头指针head------->8------->5------->4---------->9---------->0

                         * 此时pre=null，上移左边界，head--->（5）--->4--->9--->0，
                         * 圆括号内表示左边界
                         * 继续（5  4）> 0 ，移动4成为5的后继，此时
                         * head--->8--->4--->5--->9--->0
                         * 
                         * 上移左边界 head--->8--->4--->（5）--->9--->0
                         * 继续（5 9）对比无任何移动，第一轮结束。第一轮交换的目的是为了找出所有元素中最小或者最大的一粒，这里得到的结果显然
                         * 不是一个正确的排序
                         * */
                        pre = q;
                        swapped = true;
                    }
                    //上移左边界
                    else
                    {
                        // p advances only when there is no swap, because after a swap p already
                        // sits one place further right.
                        pre = p;
                        p = p.next;
                    }
                }
            } while (swapped); //had_swapped为false说明已经不需要排序了
        }
    }
    //comparable接口：表示实现该接口的类具有比较大小的能力
    public class Person : System.IComparable<Person>
    {
        public int userid;
        public double avg;
        public Person(int autouserid, double percent)
        {
            userid = autouserid;
            avg = percent;
        }
        //CompareTo判断当前对象和p是否等价，并且返回value：当两者相等时，返回0 ；当当前对象大于p，返回值大于0（可直接返回1表示大于）
        //当当前对象小于p时，返回一个小于0的值（可直接返回-1表示小于）
        public double CompareTo(Person p)
        {
            // This is a separate method from the IComparable one. It returns the raw difference as
            // a double, and BubbleSort does not call it.
            return avg - p.avg;
        }
        public override string ToString()
        {
            return userid + ":" + avg;
        }

        /// <summary>
        /// Compares avg exactly, while the IComparable comparison treats values as equal once they
        /// are truncated to hundredths.
        /// </summary>
        public bool Equals(Person p)
        {
            return avg == p.avg;
        }



        #region IComparable<Person> Members

        int System.IComparable<Person>.CompareTo(Person other)
        {
            // Scales avg to hundredths and truncates. Both 0.5 and 0.504 become 50, so they
            // compare equal and the sort leaves them in their current order.
            return (int)(avg * 100) - (int)(other.avg * 100);
        }

        #endregion
    }

}
