/*
 * Finds candidate intersections among edges by sweeping along X over their monotone chains.
 * AddEdge turns each chain into an insert event at its minimum X and a delete event at its maximum
 * X, tagged with a group object. ComputeEventsIntersections sorts them, lets PrepareEvents link
 * each insert to its delete position, and passes chain pairs with overlapping X spans to
 * SegmentIntersector.Overlap with their vertex ranges. Pairs whose chains carry the same non-null
 * group are skipped.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.Geometries.Algorithms;

namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    static class MonotoneChainSweepLineIntersector
    {

        public static void ComputeEdgesIntersections(IList<Edge> edges, SegmentIntersector intersector,bool doMutualOnly)
        {
            List<SweepLineEvent> events = new List<SweepLineEvent>();
            foreach (Edge edge in edges)
            {
                // With doMutualOnly each edge is its own group, so chains of the same edge are
                // never paired; otherwise the group is null and they are.
                AddEdge(events, edge, doMutualOnly ? edge : null);
            }
            ComputeEventsIntersections(events, intersector);
        }
        public static void ComputeEdgesIntersections(IList<Edge> edges0, IList<Edge> edges1, SegmentIntersector intersector)
        {
            List<SweepLineEvent> events = new List<SweepLineEvent>();
            foreach (Edge edge in edges0)
            {
                // Grouping by source list pairs chains only across the two lists, never within
                // one.
                AddEdge(events, edge, edges0);
            }
            foreach (Edge edge in edges1)
            {
                AddEdge(events, edge, edges1);
            }

            ComputeEventsIntersections(events, intersector);
        }
        static void ComputeEventsIntersections(List<SweepLineEvent> events, SegmentIntersector intersector)
        {
            PrepareEvents(events);

            for (int i = 0, count = events.Count; i < count; i++)
            {
                InsertSweepLineEvent insertSLEvent = events[i] as InsertSweepLineEvent;
                if (insertSLEvent != null)
                {
                    // Events between this insert and its delete belong to chains that start while
                    // this chain is still open in X, so each overlapping pair is visited from the
                    // chain whose insert comes first.
                    for (int j = i; j < insertSLEvent.DeleteEventIndex; j++)
                    {
                        InsertSweepLineEvent overlapEvent = events[j] as InsertSweepLineEvent;
                        if (overlapEvent != null)
                        {
                            if (insertSLEvent.EdgeGroup == null || insertSLEvent.EdgeGroup != overlapEvent.EdgeGroup)
                            {
                                MonotoneChains edge1 = insertSLEvent.MonotoneChains;
                                MonotoneChains edge2 = overlapEvent.MonotoneChains;
                                intersector.Overlap(edge1.Edge
                                    , edge1.ChainStartIndexList[insertSLEvent.ChainIndex]
                                    , edge1.ChainStartIndexList[insertSLEvent.ChainIndex + 1]
                                    , edge2.Edge
                                    , edge2.ChainStartIndexList[overlapEvent.ChainIndex]
                                    , edge2.ChainStartIndexList[overlapEvent.ChainIndex + 1]);
                            }
                        }
                    }
                }
            }
        }
        static void PrepareEvents(List<SweepLineEvent> events)
        {
            events.Sort();
            for (int i = 0, count = events.Count; i < count; i++)
            {
                DeleteSweepLineEvent deleteSLEvent = events[i] as DeleteSweepLineEvent;
                if (deleteSLEvent != null)
                {
                    // Records the delete event's index after sorting, so the scan knows where the
                    // matching insert's chain ends.
                    deleteSLEvent.InsertEvent.DeleteEventIndex = i;
                }
            }
        }
        static void AddEdge(IList<SweepLineEvent> events, Edge edge, object edgeGroup)
        {
            MonotoneChains mc = edge.MonotoneChains;
            IList<Int32> startIndex = mc.ChainStartIndexList;
            // The start-index list holds chain boundaries, so n entries give n-1 chains; [0, 3, 7]
            // gives chain 0 over vertices 0-3 and chain 1 over 3-7.
            for (int i = 0, count = startIndex.Count - 1; i < count; i++)
            {
                InsertSweepLineEvent insEvent = new InsertSweepLineEvent(edgeGroup, mc.GetMinX(i), mc, i);
                DeleteSweepLineEvent delEvent = new DeleteSweepLineEvent(edgeGroup, mc.GetMaxX(i), mc, i, insEvent);
                events.Add(insEvent);
                events.Add(delEvent);
            }
        }
    }
}
