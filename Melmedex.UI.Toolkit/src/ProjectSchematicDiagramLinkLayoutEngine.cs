/*
 * Computes a drawable path for every link in a diagram and fills the caller's path collection with
 * them. Links between grid-block cells are grouped by their pair of parent blocks into bundles
 * that share one path and a row-range label, and a style priority decides which links in a mixed
 * group get split apart. Links touching a text block are routed as bus-bar connectors, and all
 * other links get a straight fallback line. Grid links are routed in two passes. The first pass
 * draws the simple shapes and records each link that needs a horizontal run in per-row, per-column
 * conduits. The second pass runs once every conduit is full and spreads those runs into separate
 * vertical lanes.
 */
using System.Collections.Generic;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
	internal class ProjectSchematicDiagramLinkLayoutEngine: IDiagramLinkLayoutEngine
	{
        #region Class Variables

		private Diagram _diagram;
        /// <summary>
        /// When true, CreateGroups puts every grid-cell link into its own single-link group, so no
        /// bundles or row labels are produced.
        /// </summary>
        private bool _disableAllBundling;
        /// <summary>
        /// Links whose route needs a horizontal section, collected in the first pass and routed
        /// again in the second pass of DetermineLinkPaths.
        /// </summary>
        private List<LinkInfo> _pathsWithHorizontalSections;
        /// <summary>
        /// One conduit per (row, column) cell crossed by a horizontal run; its ordering decides
        /// which lane each link takes in DetermineYCoordForHorizLine.
        /// </summary>
        private Dictionary<Coordinate, Conduit> _horizontalConduits;
        /// <summary>
        /// Links with a text block at either end; they skip grouping and are routed by
        /// DetermineLinkPathForBusBar.
        /// </summary>
        private List<DiagramLink> _busBarLinks;
        /// <summary>
        /// Links whose ends are neither both grid cells nor involve a text block; they get a
        /// straight line from AttemptToDetermineLinkPathForUnsupportedLink.
        /// </summary>
        private List<DiagramLink> _unsupportedLinks;

		/// <summary>
		/// Horizontal clearance kept beside a blocking column when detouring around it; the
		/// Z-shaped path uses LEFT_BUFFER - 3, which is 27, as its vertical offset from the blocks.
		/// </summary>
		private const float LEFT_BUFFER = 30;

        #endregion

        #region Constructors

		public ProjectSchematicDiagramLinkLayoutEngine(Diagram diagram)
		{
			_diagram = diagram;
            _pathsWithHorizontalSections = new List<LinkInfo>();
            _horizontalConduits = new Dictionary<Coordinate, Conduit>();
            _busBarLinks = new List<DiagramLink>();
            _unsupportedLinks = new List<DiagramLink>();
		}

        #endregion

        #region Properties

        public bool DisableAllBundling
        {
            get { return _disableAllBundling; }
            set { _disableAllBundling = value; }
        }

		#endregion

		#region Methods

        /// <summary>
        /// Rebuilds the collection from scratch in a fixed order: grouped grid links, then deferred
        /// horizontal-run links, then bus-bar links, then unsupported links. A link whose path
        /// cannot be determined is simply left out of the collection.
        /// </summary>
        public void DetermineLinkPaths(DiagramLinkPathCollection linkPaths)
		{
			// Cleanup is necessary
            foreach (DiagramLinkPath path in linkPaths)
            {
				path.Dispose();
            }
            linkPaths.Clear();

            // The engine keeps per-run state in fields, so it must be reset here; stale conduits
            // would otherwise shift the lane positions of this run.
            _pathsWithHorizontalSections.Clear();
            _horizontalConduits.Clear();
            _busBarLinks.Clear();
            _unsupportedLinks.Clear();

            // Create LinkInfo objects
            foreach (LinkGroup linkGroup in CreateGroups())
            {
                LinkInfo linkInfo = new LinkInfo(linkGroup.LinkPath, linkGroup.StartObject, linkGroup.EndObject);
                if (DetermineLinkPath(linkInfo, true))
                {
                    linkPaths.Add(linkInfo.LinkPath);
                }
            }

            // Second pass: every conduit now holds all the links that cross it, so each link's
            // lane index, and with it its Y position, is final.
            foreach (LinkInfo linkInfo in _pathsWithHorizontalSections)
            {
                if (DetermineLinkPath(linkInfo, false))
                {
                    linkPaths.Add(linkInfo.LinkPath);
                }
            }

            foreach (DiagramLink link in _busBarLinks)
            {
                DiagramLinkPath linkPath = DetermineLinkPathForBusBar(link);
                if (linkPath != null)
                {
                    linkPaths.Add(linkPath);
                }
            }

            foreach (DiagramLink link in _unsupportedLinks)
            {
                DiagramLinkPath linkPath = AttemptToDetermineLinkPathForUnsupportedLink(link);
                if (linkPath != null)
                {
                    linkPaths.Add(linkPath);
                }
            }
		}

        #region Init

        /// <summary>
        /// Sorts diagram links into bus-bar links, unsupported links and groups, and returns the
        /// bundled groups followed by the single-link groups. Links whose ends have no parent
        /// diagram, and grid-cell links whose cell has no parent grid block, are dropped and never
        /// drawn.
        /// </summary>
        private LinkGroup[] CreateGroups()
        {
            Dictionary<BlockPair, LinkGroup> groupsByCoordinate = new Dictionary<BlockPair, LinkGroup>();
            List<LinkGroup> singletons = new List<LinkGroup>();

            foreach (DiagramLink link in _diagram.Links)
            {
                if (link.StartObject.ParentDiagram == null ||
                    link.EndObject.ParentDiagram == null)
				{
                    continue;
				}                    

                DiagramGridBlockCell startCell = link.StartObject as DiagramGridBlockCell;
                DiagramGridBlockCell endCell = link.EndObject as DiagramGridBlockCell;
                // A link that is not cell-to-cell becomes a bus-bar link if either end is a text
                // block, and unsupported otherwise.
                if (startCell == null || endCell == null)
				{
                    if (link.StartObject is DiagramTextBlock ||
                        link.EndObject is DiagramTextBlock)
					{
                        _busBarLinks.Add(link);
                        continue;
					}

                    _unsupportedLinks.Add(link);
                    continue;
				}
                
                if (DisableAllBundling)
                {
                    AddSingleton(link, ref singletons);
                    continue;
                }
                
                DiagramGridBlock startBlock = startCell.ParentDiagramGridBlock;
                DiagramGridBlock endBlock = endCell.ParentDiagramGridBlock;
                if (startBlock == null || endBlock == null)
                {
					continue;
                }
                
                // BlockPair uses the default value-type equality, so every link from block A to
                // block B lands in the same group whatever cells it connects.
                BlockPair pair = new BlockPair(startBlock, endBlock);

                LinkGroup group;
                groupsByCoordinate.TryGetValue(pair, out group);

                if (group == null)
                {
                    group = new LinkGroup();
                    groupsByCoordinate.Add(pair, group);
                }
                else
                {
                    //for right-click-> reverse direction test, a source going to multiple targets need to be unbundled
                    if (link.LinkStyle != group.LinkStyle)
                    {
                        // Styles rank Square > Circle > FilledArrow > Arrow. A link that outranks
                        // its group's style breaks the group up and starts a new one, and any
                        // other link with a different style is left on its own.
                        if (link.LinkStyle == DiagramLinkStyle.Square ||
                            (link.LinkStyle == DiagramLinkStyle.Circle && group.LinkStyle != DiagramLinkStyle.Square) ||
                            (link.LinkStyle == DiagramLinkStyle.FilledArrow && group.LinkStyle != DiagramLinkStyle.Square && group.LinkStyle != DiagramLinkStyle.Circle) ||
                            (link.LinkStyle == DiagramLinkStyle.Arrow && group.LinkStyle != DiagramLinkStyle.Square && group.LinkStyle != DiagramLinkStyle.Circle && group.LinkStyle != DiagramLinkStyle.FilledArrow))
                        {
                            // Example: a group holds Arrow links and a Circle link arrives; the
                            // Arrow links become single-link groups and a new group starts with
                            // the Circle link. A later Arrow link for the pair is then left alone,
                            // and a later Square link would break up the Circle group.
                            groupsByCoordinate.Remove(pair);
                            UnbundleGroup(group, ref singletons);
                            group = new LinkGroup();
                            groupsByCoordinate.Add(pair, group);
                        }
                        else
                        {
                            AddSingleton(link, ref singletons);
                            continue;
                        }
                    }
                }

                group.Add(link);
			}

            // Bundled groups come first, in dictionary order, and single-link groups follow in the
            // order they were created.
            LinkGroup[] allGroups = new LinkGroup[groupsByCoordinate.Count + singletons.Count];
            groupsByCoordinate.Values.CopyTo(allGroups, 0);
            singletons.CopyTo(allGroups, groupsByCoordinate.Count);

            return allGroups;
        }

        private static void AddSingleton(DiagramLink link, ref List<LinkGroup> singletons)
        {
            LinkGroup singleton = new LinkGroup();
            singleton.Add(link);
            singletons.Add(singleton);
        }

        /// <summary>
        /// Moves every link of a discarded group into its own single-link group, so the group's
        /// shared path object is no longer used.
        /// </summary>
        private static void UnbundleGroup(LinkGroup linkGroup, ref List<LinkGroup> singletons)
        {
            foreach (DiagramLink link in linkGroup.LinkPath.RepresentedLinks)
            {
                LinkGroup singleton = new LinkGroup();
                singleton.Add(link);
                singletons.Add(singleton);
            }
        }

        /// <summary>
        /// Returns true with LinkPath.Path set, or false when no path is assigned yet. False is
        /// returned for unresolved blocks or rows, which can happen when bundling is disabled
        /// because the parent-block check in CreateGroups is skipped. It also returns false in the
        /// first pass for routes that need a horizontal run, which are queued for the second pass
        /// instead.
        /// </summary>
        private bool DetermineLinkPath(LinkInfo linkInfo, bool firstPass)
        {
            // If one of the blocks cannot be resolved, no path is determined
            if (linkInfo.StartBlock == null ||
                linkInfo.EndBlock == null)
            {
                return false;
            }

            // No path is determined if column or row is null
            if (linkInfo.StartColumn == null ||
                linkInfo.EndColumn == null ||
                linkInfo.StartRow == null ||
                linkInfo.EndRow == null)
            {
                return false;
            }

            // If the end column is adjacent to the start column, make straight bezier connection
            if (linkInfo.StartColumnIndex == linkInfo.EndColumnIndex - 1)
            {
                linkInfo.LinkPath.Path = BezierPathFromPoints(linkInfo.StartPoint, linkInfo.EndPoint);
                return true;
            }

            // If the end column is not to the right of the start column, just draw a "Z" shaped path
            if (linkInfo.StartColumnIndex >= linkInfo.EndColumnIndex)
            {
                GraphicsPath path = new GraphicsPath();

                // The Z shape leaves the start point in a curve to 27 units below the start
                // block's bottom-right corner and reaches the end point in a curve from 27 units
                // above the end block's top-left corner. The control points are pushed 40 units
                // outward.
                PointF startZTop = PointF.Offset(linkInfo.StartBlock.Bounds.BottomRightPoint, 0, LEFT_BUFFER - 3);
                path.AddBezier(linkInfo.StartPoint, PointF.Offset(linkInfo.StartPoint, 40, 5), PointF.Offset(startZTop, 40, -5), startZTop);
                PointF endZTop = PointF.Offset(linkInfo.EndBlock.Location, 0, -(LEFT_BUFFER - 3));
                path.AddBezier(endZTop, PointF.Offset(endZTop, -40, 5), PointF.Offset(linkInfo.EndPoint, -40, -5), linkInfo.EndPoint);
                linkInfo.LinkPath.Path = path;
                return true;
            }
				

			// Determine midpoint by splitting the difference in widths of the end column and end block
            float columnMidpoint = (linkInfo.EndColumn.Width - linkInfo.EndBlock.Bounds.Width)/2;

			GraphicsPath result = new GraphicsPath();

            // columnMidpoint is half the spare width of the end column; for a 200-wide column
            // holding a 160-wide block it is 20. start is the first column with a block in the
            // start row after the start column, and end is the first column with a block in the
            // end row before the end column. When no block is found, each falls back to the
            // immediate neighbour column.
            DiagramColumn start = DetermineFirstAdjacentOccupiedColumn(linkInfo.StartColumnIndex, linkInfo.EndColumnIndex, linkInfo.StartRowIndex, true);
            DiagramColumn end = DetermineFirstAdjacentOccupiedColumn(linkInfo.EndColumnIndex, linkInfo.StartColumnIndex, linkInfo.EndRowIndex, false);
            // Reaching here means no block in the start row lies between the two columns except
            // one in the end column itself, so the path curves to just past the start column and
            // runs straight along the end point's row.
            if (start.Index == linkInfo.EndColumnIndex)
            {
                // Start column still adjacent
                float midX = linkInfo.StartColumn.Location.X + linkInfo.StartColumn.Width + columnMidpoint;
                float midY = linkInfo.EndPoint.Y;
                PointF midLinePoint = new PointF(midX, midY);
                GraphicsPath subPath = BezierPathFromPoints(linkInfo.StartPoint, midLinePoint);
                result.AddPath(subPath, false);
                result.AddLine(midLinePoint, linkInfo.EndPoint);
                subPath.Dispose();

                linkInfo.LinkPath.Path = result;
                return true;
            }
            
            // Actual DiagramSignalLink path is more complex
            float startX = start.Location.X - LEFT_BUFFER;
            float startY = linkInfo.StartPoint.Y;
            PointF startValue = new PointF(startX, startY);

            float endX = end.Location.X + end.Width + columnMidpoint;
            float endY = linkInfo.EndPoint.Y;
            PointF endValue = new PointF(endX, endY);

            // Example: start column 0 and end column 3, where the start row's first block is in
            // column 2 and the end row's nearest block is in column 1. The two blocking columns
            // touch, so a single S-curve joins them without a horizontal run.
            if (start.Index - 1 == end.Index)
            {
                // Just a simple zig-zag for now
				GraphicsPath subPath = BezierPathFromPoints(startValue,endValue);
                result.AddLine(linkInfo.StartPoint, startValue);
                result.AddPath(subPath, false);
                result.AddLine(endValue, linkInfo.EndPoint);
                subPath.Dispose();

                linkInfo.LinkPath.Path = result;
                return true;
            }

            // The first pass only registers the link in the conduits it will cross, from the
            // column after the start to the column before the end. Since adjacent and backward
            // cases returned earlier, that range holds at least one column.
            if (firstPass)
			{
                if (linkInfo.StartRowIndex < linkInfo.EndRowIndex)
                {
                    AddHorizontalLinkPath(linkInfo, linkInfo.StartColumnIndex + 1, linkInfo.EndColumnIndex - 1, linkInfo.EndRowIndex);
                }
				else
                {
                    AddHorizontalLinkPath(linkInfo, linkInfo.StartColumnIndex + 1, linkInfo.EndColumnIndex - 1, linkInfo.EndRowIndex + 1);
                }
				result.Dispose();
                return false;
			}

            // Handle case where path needs to "snake" around another column or two
            float horizontalLineY;
            // The row index passed here must match the one used in the first pass exactly, because
            // it is the conduit key. A downward link runs along the top of its end row, and an
            // upward link along the top of the next row.
            if (linkInfo.StartRowIndex < linkInfo.EndRowIndex)
			{
                // Link goes down
                horizontalLineY = DetermineYCoordForHorizLine(linkInfo.LinkPath, linkInfo.StartColumnIndex + 1, linkInfo.EndColumnIndex - 1, linkInfo.EndRowIndex);
			}
			else
			{
                // Link goes up
				horizontalLineY = DetermineYCoordForHorizLine(linkInfo.LinkPath, linkInfo.StartColumnIndex + 1, linkInfo.EndColumnIndex - 1, linkInfo.EndRowIndex + 1);
			}

			// The left bend finishes LEFT_BUFFER inside the first blocking column, and the right
			// bend starts LEFT_BUFFER short of the last blocking column's right edge.
			float middleLeftX = start.Location.X + LEFT_BUFFER;
			PointF middleLeftValue = new PointF(middleLeftX, horizontalLineY);
            GraphicsPath middleLeftPath = BezierPathFromPoints(startValue, middleLeftValue);

            float middleRightX = end.Location.X + end.Width - LEFT_BUFFER; // So that arrow is on wide part of column if last column is large
            GraphicsPath middleRightPath = BezierPathFromPoints(new PointF(middleRightX, horizontalLineY), endValue);

            result.AddLine(linkInfo.StartPoint, startValue);
            result.AddPath(middleLeftPath, false);
            // No explicit line is added between the left bend's end and the right bend's start;
            // passing true here, unlike the other AddPath calls, is the only thing that can join
            // them across the horizontal run.
            result.AddPath(middleRightPath, true);
            result.AddLine(endValue, linkInfo.EndPoint);
            middleLeftPath.Dispose();
            middleRightPath.Dispose();
            linkInfo.LinkPath.Path = result;
			return true;
        }

        /// <summary>
        /// Builds an S-curve that leaves and arrives horizontally, since both control points sit at
        /// the horizontal midpoint, one at each end's Y. The curve stops 6 units short and a
        /// straight 6-unit stub finishes the path. Example: from (0,0) to (100,50), the control
        /// points are (50,0) and (50,50), the curve ends at (94,50), and a line runs to (100,50).
        /// </summary>
        private static GraphicsPath BezierPathFromPoints(PointF startPt, PointF endPt)
        {
			GraphicsPath path = new GraphicsPath();

			PointF startPointCP1 = new PointF(startPt.X + (endPt.X - startPt.X)*(0.5f), startPt.Y);
			PointF startPointCP2 = new PointF(startPt.X + (endPt.X - startPt.X)*(0.5f), endPt.Y);
			PointF endPointArrow = PointF.Offset(endPt,-6,0);
			path.AddBezier(startPt,startPointCP1,startPointCP2,endPointArrow);
			path.AddLine(endPointArrow,endPt);

			return path;
		}

        /// <summary>
        /// Scans the given row one column at a time from the column next to startColumnIndex toward
        /// endColumnIndex, inclusive, and returns the first column holding a block. Example:
        /// forward from 1 to 5 in row 2, with column 2 empty and column 3 occupied, returns column
        /// 3.
        /// </summary>
        private DiagramColumn DetermineFirstAdjacentOccupiedColumn(int startColumnIndex, int endColumnIndex, int rowIndex, bool runForward)
        {
            int result = -1;

            if (runForward)
            {
                for (int col=startColumnIndex+1; col<=endColumnIndex; col++)
                {                                           
                    if (_diagram.Blocks[rowIndex,col] != null)
                    {
                        result = col;
                        break;
                    }
                }
            }
            else
            {
                for (int col=startColumnIndex-1; col>=endColumnIndex; col--)
                {
					if (_diagram.Blocks[rowIndex,col] != null)
					{
						result = col;
						break;
					}
                }
            }

            // With no occupied column in range, the result is the immediate neighbour, either
            // startColumnIndex + 1 or startColumnIndex - 1.
            if (result == -1)
            {
				if (runForward)
				{
					result = startColumnIndex+1;
				}
				else
				{
					result = startColumnIndex-1;
				}                
            }

            return _diagram.Blocks.Columns[result];
        }

        /// <summary>
        /// Adds the link to the conduit of every column in the range on the given row, creating
        /// conduits as needed, and queues the link for the second pass.
        /// </summary>
        private void AddHorizontalLinkPath(LinkInfo linkInfo, int startColIndex, int endColIndex, int rowIndex)
        {
            for (int i=startColIndex; i<=endColIndex; i++)
            {
				Coordinate coord = new Coordinate(rowIndex, i);

				Conduit conduit;
				if (!_horizontalConduits.TryGetValue(coord, out conduit))
                {
					conduit = new Conduit();
					_horizontalConduits.Add(coord, conduit);
                }

                conduit.AddLink(linkInfo);
            }

            _pathsWithHorizontalSections.Add(linkInfo);
        }

        /// <summary>
        /// Spreads the links of one conduit evenly over a 30-unit band centred on a row boundary.
        /// The boundary is the row's top, or the bottom of the last row when rowIndex is past the
        /// end. Example: with the boundary at 200 and 4 links, the increment is 10 and the lanes
        /// are 185, 195, 205 and 215; a single link sits at 200.
        /// </summary>
        private float DetermineYCoordForHorizLine(DiagramLinkPath linkPath, int startColIndex, int endColIndex, int rowIndex)
        {                        
			float yCoord;
            int rowCount = _diagram.Blocks.Rows.Count;
            if (rowIndex < rowCount)
                yCoord = _diagram.Blocks.Rows[rowIndex].Location.Y;
			else
                yCoord = _diagram.Blocks.Rows[rowCount-1].Location.Y + _diagram.Blocks.Rows[rowCount-1].Height;
                
			float startY = yCoord - 15;
			float endY = yCoord + 15;
			Conduit existingLink;
			// The conduit at the first column of the run always exists here, because the first
			// pass registered this link under the same row and start column.
			_horizontalConduits.TryGetValue(new Coordinate(rowIndex, startColIndex), out existingLink);
			int totalCount = existingLink.Count;

            if (totalCount == 1)
            {
   				return startY + (endY-startY)/2;
            }
            float increment = (endY-startY)/(totalCount-1);
			float indexOfLink = existingLink.IndexOfLink(linkPath);
			return startY + increment*indexOfLink;
        }

		#endregion

        #region DiagramLinkPath helpers

        /// <summary>
        /// Routes a link to or from a text block using straight segments, handling a text-block
        /// start, a grid-cell start or a grid-block start. A text-block start whose other end is
        /// not a grid cell falls back to a straight line.
        /// </summary>
        private DiagramLinkPath DetermineLinkPathForBusBar(DiagramLink link)
        {
            LinkInfo linkInfo = new LinkInfo(new DiagramLinkPath(), link.StartObject, link.EndObject);
            linkInfo.LinkPath.RepresentedLinks.Add(link);
            GraphicsPath path = new GraphicsPath();

            if (link.StartObject is DiagramTextBlock)
            {
                DiagramGridBlockCell endCell = link.EndObject as DiagramGridBlockCell;
                DiagramTextBlock startBlock = link.StartObject as DiagramTextBlock;
                if (endCell == null)
                {
                    path.Dispose();
                    return AttemptToDetermineLinkPathForUnsupportedLink(link);
                }

                // The vertical runs 6 units inside the end column's left edge, from the text
                // block's top Y down or up to the cell's row, and then turns toward the cell's
                // left anchor.
                PointF startPoint = endCell.LeftAnchor;
                float midP1X = linkInfo.EndColumn.Location.X + 6;
                PointF midP1 = new PointF(midP1X, startPoint.Y);
                PointF midP2 = new PointF(midP1X, startBlock.Bounds.Y);

                path.AddLine(midP2, midP1);
                path.AddLine(midP1, startPoint);
            }
            else if (link.StartObject is DiagramGridBlockCell)
            {
                DiagramGridBlockCell startCell = link.StartObject as DiagramGridBlockCell;
                DiagramTextBlock endBlock = link.EndObject as DiagramTextBlock;

                // Mirror of the text-block case: the line runs from the cell's right anchor to 6
                // units short of the start column's right edge, and then vertically to the text
                // block's top Y.
                PointF startPoint = startCell.RightAnchor;
                float midP1X = linkInfo.StartColumn.Location.X + linkInfo.StartColumn.Width - 6;
                PointF midP1 = new PointF(midP1X, startPoint.Y);
                PointF midP2 = new PointF(midP1X, endBlock.Bounds.Y);

                path.AddLine(startPoint, midP1);
                path.AddLine(midP1, midP2);
            }
            else if (link.StartObject is DiagramGridBlock)
            {
                DiagramGridBlock gridBlock = link.StartObject as DiagramGridBlock;
                DiagramTextBlock endBlock = link.EndObject as DiagramTextBlock;

                PointF startPoint = gridBlock.TopAnchor;
                int grpRow = gridBlock.StartingRowIndex;
                int endRow = endBlock.EndingRowIndex;

                // If the grid block starts at or above the text block's last row, one straight
                // line joins the grid block's bottom to the text block's top.
                if (grpRow <= endRow)
                {
                    path.AddLine(gridBlock.BottomAnchor, endBlock.TopAnchor);
                }
                else
                {
                    int colNum = gridBlock.StartingColumnIndex;
                    // Walks upward through the grid block's first column. Each occupied cell ends
                    // the current segment at that block's bottom and starts a new figure at its
                    // top, so the line skips over blocks in the way.
                    for (int i = grpRow - 1; i >= endRow; i--)
                    {
                        DiagramBlock b = _diagram.Blocks[i, colNum];
                        if (b != null)
                        {
                            PointF midPoint = new PointF(startPoint.X, b.BottomAnchor.Y);

                            path.AddLine(startPoint, midPoint);
                            path.StartFigure();

                            startPoint = new PointF(startPoint.X, b.TopAnchor.Y);
                        }
                    }
                }
            }
            else
            {
                // This exception is not caught in DetermineLinkPaths and reaches its caller; it is
                // raised when a link ending at a text block starts at a type none of the branches
                // handle.
                throw new System.InvalidOperationException("Unsupported IDiagramLinkable type for start object in link to bus bar.");
            }

            linkInfo.LinkPath.Path = path;

            return linkInfo.LinkPath;
        }

        /// <summary>
        /// Draws one straight line for the link, or returns null when anything throws, and
        /// DetermineLinkPaths then leaves the link out.
        /// </summary>
        private DiagramLinkPath AttemptToDetermineLinkPathForUnsupportedLink(DiagramLink unsupportedLink)
        {
            try
            {
                // Fall back on direct lines for links between objects we do not account for
                DiagramLinkPath result = new DiagramLinkPath
                {
                    RepresentedLinks = { unsupportedLink }
                };

                PointF startPoint;
                PointF endPoint;
                // When the start lies left of the end, the line goes from the start's right side
                // to the end's left side; otherwise it goes from the start's left side to the
                // end's right side.
                if(unsupportedLink.StartObject.RightAnchor.X < unsupportedLink.EndObject.LeftAnchor.X)
                {
                    startPoint = unsupportedLink.StartObject.RightAnchor;
                    endPoint = unsupportedLink.EndObject.LeftAnchor;
                }
                else
                {
                    startPoint = unsupportedLink.StartObject.LeftAnchor;
                    endPoint = unsupportedLink.EndObject.RightAnchor;
                }

                GraphicsPath path = new GraphicsPath();
                path.AddLine(startPoint, endPoint);
                result.Path = path;

                return result;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        #endregion

        #endregion

		#region Embedded classes and structs

        /// <summary>
        /// Dictionary key for grouping by start and end grid block; two pairs are equal when both
        /// block references are equal.
        /// </summary>
        private struct BlockPair
        {
            public DiagramGridBlock StartCoordinate;
            public DiagramGridBlock EndCoordinate;

            public BlockPair(DiagramGridBlock start, DiagramGridBlock end)
            {
                StartCoordinate = start;
                EndCoordinate = end;
            }
        }

        /// <summary>
        /// A bundle of links that share one DiagramLinkPath. Add assumes every link ends at a grid
        /// cell, which CreateGroups guarantees.
        /// </summary>
        private class LinkGroup
        {
			private DiagramLinkPath _linkPath;
			private List<int> _endRows;
            private IDiagramLinkable _startObject;
            private IDiagramLinkable _endObject;
            
            public LinkGroup()
            {
				_linkPath = new DiagramLinkPath();
                _endRows = new List<int>();
            }

            public DiagramLinkPath LinkPath
            {
                get { return _linkPath; }
            }

            /// <summary>
            /// Style of the first link added; only valid once the group holds at least one link.
            /// </summary>
            public DiagramLinkStyle LinkStyle
            {
                get { return _linkPath.RepresentedLinks[0].LinkStyle; }
            }

            public IDiagramLinkable StartObject
            {
                get { return _startObject; }
            }

            public IDiagramLinkable EndObject
            {
                get { return _endObject; }
            }

			/// <summary>
			/// The first link sets the group's endpoints to its own cells. The second link moves
			/// both endpoints to cell [0,0] of each parent block. From the second link on, the
			/// label is rebuilt each time from the sorted end rows.
			/// </summary>
			public void Add(DiagramLink link)
            {
				_linkPath.RepresentedLinks.Add(link);
				_endRows.Add(((DiagramGridBlockCell)link.EndObject).StartingRowIndex);
				_endRows.Sort();

                if (_linkPath.RepresentedLinks.Count == 1)
                {
                    _startObject = link.StartObject;
                    _endObject = link.EndObject;
                    return;
                }
                else if (_linkPath.RepresentedLinks.Count == 2)
                {
                    // Force endpoints of bundle to be column 1 of respective blocks
                    DiagramGridBlock sourceBlock = ((DiagramGridBlockCell)link.StartObject).ParentDiagramGridBlock;
                    DiagramGridBlock destBlock = ((DiagramGridBlockCell)link.EndObject).ParentDiagramGridBlock;

                    DiagramGridBlockCell sourceCoord = sourceBlock.Cells[0, 0];
                    DiagramGridBlockCell destCoord = destBlock.Cells[0, 0];

                    _startObject = sourceCoord;
                    _endObject = destCoord;
                }

                // use actual row indices to determine labels
                if (_linkPath.RepresentedLinks.Count > 1)
                {
					// Collapses the sorted zero-based rows into one-based ranges. Example: rows
					// 1,2,3,6 give "2:4,7". A duplicate row does not start a new range, because it
					// is not more than one past the current end.
					System.Text.StringBuilder allRows = new System.Text.StringBuilder();
					int startRow = _endRows[0];
					int endRow = _endRows[0];
					for (int i = 1; i < _endRows.Count; i ++)
                    {
						if (_endRows[i] > endRow + 1)
                        {
							if (startRow == endRow)
                            {
								allRows.Append(string.Format(@"{0},", (startRow + 1)));
                            }
							else
                            {
								allRows.Append(string.Format(@"{0}:{1},", (startRow + 1), (endRow + 1)));
                            }
							startRow = endRow = _endRows[i];
                        }
						else
                        {
							endRow = _endRows[i];
                        }
                    }

					if (startRow == endRow)
                    {
						allRows.Append(string.Format(@"{0}", (startRow + 1)));
                    }
					else
                    {
						allRows.Append(string.Format(@"{0}:{1}", (startRow + 1), (endRow + 1)));
                    }

					_linkPath.Label = allRows.ToString();
				}

			}
		}

        /// <summary>
        /// Ordered list of the links whose horizontal runs cross one (row, column) cell; a link's
        /// position in the list is its lane, with index 0 on top.
        /// </summary>
        private class Conduit
        {
            private List<LinkInfo> _list;

            public Conduit()
            {
                _list = new List<LinkInfo>();
            }

            public int Count
            {
                get { return _list.Count; }
            }

            /// <summary>
            /// Inserts before the first link that the new link should precede: a larger start X
            /// goes first, then a smaller start Y. Example: links with start X 100, 300 and 200,
            /// added in that order, end up as 300, 200, 100, so the rightmost start gets the top
            /// lane.
            /// </summary>
            public void AddLink(LinkInfo linkInfo)
            {
                int count = _list.Count;
                // default to insert new item at the bottom
                int insertIndex = count;

                PointF startPt = linkInfo.StartPoint;

                for (int i = 0; i < count; i++)
                {
                    PointF tempStartPt = _list[i].StartPoint;
                    if (startPt.X > tempStartPt.X)
                    {
                        insertIndex = i;
                        break;
                    }                    
                    if (startPt.X == tempStartPt.X && startPt.Y < tempStartPt.Y)
                    {
                        insertIndex = i;
                        break;
                    }

                    // For identical start points the tie is broken on the ends. A link staying in
                    // its own row goes before a downward link. Between two links that each stay in
                    // their own row, the one whose end X is smaller goes first. In other cases, a
                    // larger end X goes first. Finally, for equal end X, a smaller end Y goes
                    // first.
                    if (startPt == tempStartPt)
                    {
                        // check end
                        PointF endPt = linkInfo.EndPoint;
                        PointF tempEndPt = _list[i].EndPoint;

                        //we want topmost end point at the very top, so we make sure upward go before down paths.
                        if (linkInfo.StartRowIndex == linkInfo.EndRowIndex && _list[i].StartRowIndex < _list[i].EndRowIndex)
                        {
                            insertIndex = i;
                            break;
                        }
                        else if (linkInfo.StartRowIndex == linkInfo.EndRowIndex && _list[i].StartRowIndex == _list[i].EndRowIndex)
                        {
                            //for colinear links, opens take up top spots
                            if (endPt.X < tempEndPt.X)
                            {
                                insertIndex = i;
                                break;
                            }
                        }
                        else if (endPt.X > tempEndPt.X)
                        {
                            insertIndex = i;
                            break;
                        }
                        if (endPt.X == tempEndPt.X && endPt.Y < tempEndPt.Y)
                        {
                            insertIndex = i;
                            break;
                        }
                    }                        
                }

                _list.Insert(insertIndex, linkInfo);
            }

            /// <summary>
            /// Lane index of the given path, found by reference, or -1 when the path is not in this
            /// conduit.
            /// </summary>
            public int IndexOfLink(DiagramLinkPath linkPath)
            {
                for (int i = 0; i < _list.Count; i++)
                {
                    if (linkPath == _list[i].LinkPath)
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// Key for _horizontalConduits; equal when both row and column match.
        /// </summary>
        private struct Coordinate
        {
			public int Row;
			public int Column;
			
            public Coordinate(int row, int column)
			{
				Row = row;
				Column = column;
            }
        }

        /// <summary>
        /// Wraps one path and its two ends, resolving and caching blocks, rows, columns, indices
        /// and anchor points on first access. The start point is the start object's right anchor,
        /// and the end point is the end object's left anchor.
        /// </summary>
        private class LinkInfo
        {
            private DiagramLinkPath _linkPath;
            private IDiagramLinkable _startObject;
            private IDiagramLinkable _endObject;
            private DiagramBlock _startBlock;
            private DiagramBlock _endBlock;
            private DiagramRow _startRow;
            private DiagramRow _endRow;
            private DiagramColumn _startColumn;
            private DiagramColumn _endColumn;
			/// <summary>
			/// -1 marks an index that has not been computed yet; the row and column index getters
			/// fill it on first access.
			/// </summary>
			private int _startRowIndex = -1;
			private int _endRowIndex = -1;
			private int _startColumnIndex = -1;
			private int _endColumnIndex = -1;
			private PointF _startPoint;
			private PointF _endPoint;            
            
			public LinkInfo(DiagramLinkPath linkPath, IDiagramLinkable startObject, IDiagramLinkable endObject)
            {
				_linkPath = linkPath;
				_startObject = startObject;
                _endObject = endObject;
            }

            public DiagramLinkPath LinkPath
            {
                get { return _linkPath; }
            }

            public DiagramBlock StartBlock
            {
                get
                {
					if (_startBlock == null)
                    {
						_startBlock = GetAssociatedBlock(_startObject);
                    }
                    return _startBlock;
                }
            }

            public DiagramBlock EndBlock
            {
                get
				{
					if (_endBlock == null)
					{
						_endBlock = GetAssociatedBlock(_endObject);
					}
					return _endBlock;
				}
			}

            public DiagramRow StartRow
            {
                get
                {
					if (_startRow == null)
                    {
						_startRow = StartBlock.ParentDiagram.Blocks.Rows[StartBlock.StartingRowIndex];
                    }
                    return _startRow;
                }
            }

			public DiagramColumn StartColumn
			{
				get
				{
					if (_startColumn == null)
					{
						_startColumn = StartBlock.ParentDiagram.Blocks.Columns[StartBlock.StartingColumnIndex];
					}
					return _startColumn;
				}
			}

			public DiagramRow EndRow
			{
				get
				{
					if (_endRow == null)
					{
						_endRow = EndBlock.ParentDiagram.Blocks.Rows[EndBlock.StartingRowIndex];
					}
					return _endRow;
				}
			}

			public DiagramColumn EndColumn
			{
				get
				{
					if (_endColumn == null)
					{
						_endColumn = EndBlock.ParentDiagram.Blocks.Columns[EndBlock.StartingColumnIndex];
					}
					return _endColumn;
				}
			}

			public int StartRowIndex
            {
                get 
				{
					if (_startRowIndex == -1)
                    {
						_startRowIndex = StartRow.Index;
                    }
                    return _startRowIndex;
                }
            }

			public int StartColumnIndex
			{
				get 
				{
					if (_startColumnIndex == -1)
					{
						_startColumnIndex = StartColumn.Index;
					}

					return _startColumnIndex;
				}
			}

			public int EndRowIndex
			{
				get 
				{
					if (_endRowIndex == -1)
					{
						_endRowIndex = EndRow.Index;
					}
					return _endRowIndex;
				}
			}

			public int EndColumnIndex
			{
				get
				{
					if (_endColumnIndex == -1)
					{
						_endColumnIndex = EndColumn.Index;
					}

					return _endColumnIndex;
				}
			}

            public PointF StartPoint
            {
                get 
				{
					// An empty point is the "not yet read" marker, so an anchor that is itself
					// empty is read again on every access.
					if (_startPoint.IsEmpty)
                    {
						_startPoint = _startObject.RightAnchor;
                    }
                    return _startPoint;
            }
			}

			public PointF EndPoint
			{
				get 
				{
					if (_endPoint.IsEmpty)
					{
						_endPoint = _endObject.LeftAnchor;
					}
					return _endPoint;
				}
			}

            /// <summary>
            /// Maps a cell to its parent grid block and returns a block as itself. Any other type
            /// throws ArgumentException, which propagates out of the StartBlock and EndBlock
            /// getters.
            /// </summary>
            private DiagramBlock GetAssociatedBlock(IDiagramLinkable item)
            {
                DiagramGridBlockCell cell = item as DiagramGridBlockCell;
                if (cell != null)
                {
                    return cell.ParentDiagramGridBlock;
                }

                DiagramBlock result = item as DiagramBlock;
				if (result != null)
				{
					return result;
				}
                
                throw new System.ArgumentException("Layout engine currently only supports links to/from DiagramBlocks and DiagramGridBlockCells.");
            }
        }

		#endregion
	}
}
