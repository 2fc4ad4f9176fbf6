/*
 * Defines the events that a sweep-line pass sorts and processes. Each event ties one monotone
 * chain, given by its MonotoneChains collection and ChainIndex, to an x position along the sweep.
 * Events sort by XValue and, on ties, by their SweepLineEventRanks rank, so insert and delete
 * events at the same x fall in a fixed order. A delete event holds a reference to the insert event
 * it pairs with, and the insert event can record its delete event's position through
 * DeleteEventIndex.
 */
using System;
using ESRI.ArcGIS.Mobile.Geometries.Algorithms;

namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    internal abstract class SweepLineEvent : IComparable<SweepLineEvent>
    {
        /// <summary>
        /// This tag is stored and handed back unchanged; nothing in these classes reads it.
        /// </summary>
        private object m_edgeGroup;
        private double m_xValue;
        private SweepLineEventRanks m_rank;
        private MonotoneChains m_chains;
        private int m_chainIndex;

        protected SweepLineEvent(object edgeGroup, double x, MonotoneChains chains, int chainIndex, SweepLineEventRanks rank)
        {
            m_edgeGroup = edgeGroup;
            m_xValue = x;
            m_rank = rank;
            m_chains = chains;
            m_chainIndex = chainIndex;
        }

        public object EdgeGroup
        {
            get { return m_edgeGroup; }
        }
        public MonotoneChains MonotoneChains
        {
            get { return m_chains; }
        }
        public int ChainIndex
        {
            get { return m_chainIndex; }
        }
        public double XValue
        {
            get { return m_xValue; }
        }

        #region IComparable<SweepLineEvent> Members

        /// <summary>
        /// A null other throws instead of sorting first. Example: events at x 3 and 5 order by x
        /// alone; two events at x 4 fall back to comparing ranks, and equal x and equal rank return
        /// 0.
        /// </summary>
        public int CompareTo(SweepLineEvent other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            if (m_xValue < other.XValue) return -1;
            if (m_xValue > other.XValue) return 1;

            if (m_rank < other.m_rank) return -1;
            if (m_rank > other.m_rank) return 1;

            return 0;
        }

        #endregion
    }

    internal class DeleteSweepLineEvent : SweepLineEvent
    {
        private InsertSweepLineEvent m_insertEvent;

        public DeleteSweepLineEvent(object edgeGroup, double x, MonotoneChains chains, int chainIndex, InsertSweepLineEvent insertEvent)
            :
            base(edgeGroup, x, chains, chainIndex, SweepLineEventRanks.Delete)
        {
            m_insertEvent = insertEvent;
        }

        public InsertSweepLineEvent InsertEvent
        {
            get { return m_insertEvent; }
        }
    }

    internal class InsertSweepLineEvent : SweepLineEvent
    {
        /// <summary>
        /// The value -1 means no delete event index has been assigned yet.
        /// </summary>
        private int m_deleteEventIndex = -1;

        public InsertSweepLineEvent(object edgeGroup, double x, MonotoneChains chains, int chainIndex)
            :
            base(edgeGroup, x, chains, chainIndex, SweepLineEventRanks.Insert)
        {
        }

        public int DeleteEventIndex
        {
            get { return m_deleteEventIndex; }
            set { m_deleteEventIndex = value; }
        }
    }
}
