namespace ESRI.ArcGIS.Mobile.Geometries {
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Encapsulates a quadtree spatial index.
	/// <para>
	/// The index works in read-only mode.  Read-only mode is thread-safe.  This class is optimized for querying the index.
	/// This is in contrast to the Index class, which works in update mode and makes pessimistic assumptions
	/// about index constructions.
	/// </para>
	/// </summary>
	/// <typeparam name="T">type T items</typeparam>
	public class SpatialIndex<T> {
		
        #region Private Constants

        /// <summary>
        /// Maximum number of children in one tree node. It also sets the slice count used at each
        /// level of the bulk build.
        /// </summary>
        private const int NodeCapacity = 10;

        #endregion

        #region Nested Types

        private class XComparer : IComparer<IBoundable> {
            #region IComparer<IBoundable> Members

            /// <summary>
			/// Compares two Envelopes by comparing the x-values of their centroids.
            /// </summary>
            /// <param name="object1">An object of type Envelope</param>
            /// <param name="object2">Another object of type Envelope</param>
            /// <returns>0 if both objects are equal; -1 if Object1 is less than Object2; 1 if Object1 is greater than Object2</returns>
            public int Compare(IBoundable object1, IBoundable object2) {
                if (object1 == null) {
                    throw new ArgumentNullException("object1");
                }
                if (object2 == null) {
                    throw new ArgumentNullException("object2");
                }

                return object1.GetExtent().CompareXCenter(object2.GetExtent());
            }

            #endregion
        }

        private class YComparer : IComparer<IBoundable> {
            #region IComparer<IBoundable> Members

            /// <summary>
			/// Compares two Envelopes by comparing the y-values of their centroids.
            /// </summary>
            /// <param name="object1">An object of type Envelope</param>
            /// <param name="object2">Another object of type Envelope</param>
            /// <returns>0 if both objects are equal; -1 if Object1 is less than Object2; 1 if Object1 is greater than Object2</returns>
            public int Compare(IBoundable object1, IBoundable object2) {
                if (object1 == null) {
                    throw new ArgumentNullException("object1");
                }
                if (object2 == null) {
                    throw new ArgumentNullException("object2");
                }

                return object1.GetExtent().CompareYCenter(object2.GetExtent());
            }

            #endregion
        }

        #endregion
		
        #region Private Variables

        /// <summary>
        /// Items can be inserted only while this is false. The first Query or Remove builds the
        /// tree and sets it permanently.
        /// </summary>
        private volatile bool m_built;
        private TreeNode m_root;

        private List<IBoundable> m_children = new List<IBoundable>(NodeCapacity);

        #endregion

        #region Public Methods

        /// <summary>
        /// Inserts an item.
        /// </summary>
		/// <param name="itemEnvelope">Bounding envelope for the item being insert in the index</param>
        /// <param name="item">A generic object</param>
        public void Insert(Envelope itemEnvelope, T item) {
            if (m_built) {
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_SpatialIndexCantInsert);
            }
            // Items with an empty envelope are silently dropped and can never be returned by a
            // query.
            if (itemEnvelope.IsEmpty) {
                return;
            }

            m_children.Add(new NodeChild<T>(itemEnvelope, item));
        }

        /// <summary>
        /// Queries the index for items whose bounding box intersects the given envelope.
        /// </summary>
		/// <param name="queryEnvelope">Bounding envelope for the query operation</param>
        /// <returns>A list with node childs whose bounding box intersects the given envelope</returns>
        public ICollection<T> Query(Envelope queryEnvelope) {
            if (!m_built) {
                Build();
            }

            List<T> matches = new List<T>();

            // With no items, Build leaves an empty root whose extent is never consulted.
            if (m_children.Count == 0) {
                return matches;
			}

            if (m_root.GetExtent().Intersects(queryEnvelope)) {
                Query(queryEnvelope, m_root, matches);
			}

            return matches;
        }

        /// <summary>
        /// Removes a single item from the tree.
        /// </summary>
		/// <param name="itemEnvelope">Bounding envelope for the remove operation</param>
		/// <param name="item">A generic object</param>
        /// <returns>True if the item was removed</returns>
        public bool Remove(Envelope itemEnvelope, T item) {
			if (!m_built) {
				Build();
			}
			// Remove builds the tree first, so no Insert is possible after it.
			return (m_root.GetExtent().Intersects(itemEnvelope) && Remove(itemEnvelope, m_root, item));
		}

        
        #endregion

        #region Private Methods

        private void Query(Envelope queryEnvelope, TreeNode node, List<T> matches) {
			TreeNode childTreeNode;

            foreach (IBoundable childBoundable in node.Children) {
                if (childBoundable.GetExtent().Intersects(queryEnvelope)) {
                    childTreeNode = childBoundable as TreeNode;
                    if (childTreeNode != null) {
                        Query(queryEnvelope, childTreeNode, matches);
                    } else {
                        matches.Add(((NodeChild<T>)childBoundable).Item);
                    }
                }
            }			
        }

        private static bool RemoveItem(TreeNode node, T item) {
            IBoundable childToRemove = null;
            NodeChild<T> child;
            foreach (IBoundable childBoundable in node.Children) {
                child = childBoundable as NodeChild<T>;
                if (child != null) {
                    // Uses Equals on the item, so a null item stored in a leaf throws here. Only
                    // the first match is removed.
                    if (child.Item.Equals(item)) {
                        childToRemove = childBoundable;
                        break;
                    }
                }
            }
            if (childToRemove != null) {
                node.Children.Remove(childToRemove);
                return true;
            }
            return false;
        }

        private bool Remove(Envelope itemEnvelope, TreeNode node, T item) {
            // first try removing the item from this node
            if (RemoveItem(node, item)) {
                return true;
            }

            // next try removing it from child nodes
            TreeNode targetNode = null;
            bool removed = false;
            TreeNode childTreeNode;
            foreach (IBoundable childBoundable in node.Children) {
                if (childBoundable.GetExtent().Intersects(itemEnvelope)) {
                    childTreeNode = childBoundable as TreeNode;
                    if (childTreeNode != null && Remove(itemEnvelope, childTreeNode, item)) {
                        targetNode = childTreeNode;
                        removed = true;
                        break;
                    }
                }
            }
            // found and removed the item - does target node need to be pruned?
            if (targetNode != null && targetNode.Children.Count == 0) {
                node.Children.Remove(targetNode);
            }
            return removed;
        }

        private static ICollection<List<IBoundable>> VerticalSlices(ICollection<IBoundable> children, int numberSlices) {
            // Items per slice is count / slices rounded up, e.g. 95 children in 4 slices gives 24
            // each, with the last slice holding 23.
            int sliceCapacity = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(children.Count) / numberSlices));
            // The capacity passed is only a sizing hint. The list always receives exactly
            // numberSlices entries, and trailing ones may be empty.
            List<List<IBoundable>> slices = new List<List<IBoundable>>(sliceCapacity); 
            IEnumerator<IBoundable> childrenEnum = children.GetEnumerator();
			
            for (int slice = 0; slice < numberSlices; slice++) {
                slices.Add(new List<IBoundable>());
                for (int i = 0; i < sliceCapacity; i++) {
                    if (!childrenEnum.MoveNext()) { 
                        break; 
                    }
                    slices[slice].Add(childrenEnum.Current);
                }
			}
            return slices;
        }

        private static List<IBoundable> CreateParents(List<IBoundable> children) {
            children.Sort(new XComparer());
            // The count is sqrt(count / NodeCapacity) rounded up, e.g. 950 children gives
            // ceil(sqrt(95)) = 10 vertical slices, so the parents tile the extent roughly as a
            // square grid.
            int numberParents = Convert.ToInt32(Math.Ceiling(Math.Sqrt(Convert.ToDouble(children.Count) / NodeCapacity)));
            return CreateParentsFromVerticalSlices(VerticalSlices(children, numberParents));
        }

        private static List<IBoundable> CreateParentsFromVerticalSlices(ICollection<List<IBoundable>> slices) {
            List<IBoundable> parentList = new List<IBoundable>();
            foreach (List<IBoundable> slice in slices) {
                parentList.AddRange(CreateParentsFromVerticalSlice(slice));
            }
            return parentList;
        }

        /// <summary>
        /// Within one x-sorted slice, sorts by y and packs runs of NodeCapacity into new nodes. An
        /// empty slice still yields one empty TreeNode.
        /// </summary>
        private static List<IBoundable> CreateParentsFromVerticalSlice(List<IBoundable> slices) {
            List<IBoundable> parents = new List<IBoundable>();
            parents.Add(new TreeNode());
            slices.Sort(new YComparer());
            int p;
            TreeNode childTreeNode;
            foreach (IBoundable childBoundable in slices) {
                p = parents.Count;
                childTreeNode = (TreeNode)parents[p - 1];
                if (childTreeNode.Children.Count == NodeCapacity) {
                    parents.Add(new TreeNode());
                    childTreeNode = (TreeNode)parents[p];
                }
                childTreeNode.AddChild(childBoundable);
            }
            return parents;
        }

        /// <summary>
        /// Packs each level into parents until a single node remains, and that node is the root.
        /// The level argument is not read.
        /// </summary>
        private TreeNode CreateHigherLevels(List<IBoundable> boundables, int level) {
            List<IBoundable> parents = CreateParents(boundables);
            if (parents.Count == 1) {
                return (TreeNode)parents[0];
            }
            return CreateHigherLevels(parents, level + 1);
        }

        /// <summary>
        /// A root is always set, so Query and Remove can dereference it after Build.
        /// </summary>
        private void Build() {
            lock (m_children) {
                if (m_built) {
                    return;
                }
                if (m_children.Count == 0) {
                    m_root = new TreeNode();
                } else {
				    m_root = CreateHigherLevels(m_children, -1);
                }

                m_built = true;
            }
        }

        #endregion
    }
}
