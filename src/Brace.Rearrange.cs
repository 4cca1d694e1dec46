/*
 * Rebuilds the braces of selected lines in one area after their layout changes. For each target
 * line it removes that line's slice of the area brace list, works out spacing over the line plus
 * any offset lines before it, and inserts new braces at the same start index. The three per-area
 * lists come from _dicTotBrace, _dicTotLineInfo and _dicTotUnitLine. Line records hold start and
 * end indices into the brace list, so after each rebuild later lines are shifted by the change in
 * count and later non-branch braces get new series numbers. Positions become drawing points
 * through GetUnitLineIndex, GetSettingPosition and GetBraceDir.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace Elletro
{
	internal partial class Brace
	{
		/// <summary>
		/// Each index in listLineIdx is handled in turn against the lists as already changed by the
		/// earlier indices, so the order of the indices matters.
		/// </summary>
		public void ReSetBracePosition(string strAreaName, List<int> listLineIdx, e_BRACE_TYPE eBraceType)
		{
			List<st_BRACE_SET_INFO> listBrace = new List<st_BRACE_SET_INFO>();
			List<st_LINE_INFO> listLineInfo = new List<st_LINE_INFO>();
			List<st_UNIT_LINE> listUnitLine = new List<st_UNIT_LINE>();
			// Returns with nothing changed when any of the three maps lacks the area. Otherwise
			// the stored lists are used directly, so every insert and remove below edits the
			// area's lists in place.
			if (!_dicTotBrace.ContainsKey(strAreaName) || !_dicTotLineInfo.ContainsKey(strAreaName) || !_dicTotUnitLine.ContainsKey(strAreaName))
			{
				return;
			}
			listBrace = _dicTotBrace[strAreaName];
			listLineInfo = _dicTotLineInfo[strAreaName];
			listUnitLine = _dicTotUnitLine[strAreaName];
			foreach (int nTargetIdx in listLineIdx)
			{
				// nShiftCnt stays 0 until the target line is rebuilt, then holds its change in
				// brace count. nHorNo, nVerNo and nFourNo are running counters for the horizontal,
				// vertical and four-way numbering series.
				int nShiftCnt = 0;
				int nHorNo = 0;
				int nVerNo = 0;
				int nFourNo = 0;
				for (int i = 0; i < listLineInfo.Count; i++)
				{
					st_LINE_INFO stLineInfo = listLineInfo[i];
					if (i != nTargetIdx)
					{
						// Only lines after the target that own braces move, because their slices
						// sit after the target's slice in listBrace. Example: if the target grows
						// from 3 to 4 braces, a later line holding indices 10 to 12 becomes 11 to
						// 13.
						if (i > nTargetIdx && stLineInfo.nRealBraceCnt > 0)
						{
							stLineInfo.nBraceStartIdx += nShiftCnt;
							stLineInfo.nBraceEndIdx += nShiftCnt;
							listLineInfo[i] = stLineInfo;
						}
						continue;
					}
					// The old count is kept so that the shift for later lines can be worked out at
					// the end of this pass.
					int nOldRealBraceCnt = stLineInfo.nRealBraceCnt;
					int nBraceStartIdx = stLineInfo.nBraceStartIdx;
					// Counts the braces before the target's slice in each series, with a four-way
					// brace counting in all three, so the new braces continue the numbering from
					// these totals.
					for (int j = 0; j < nBraceStartIdx; j++)
					{
						if (listBrace[j].eBraceType == e_BRACE_TYPE.HorizontalBrace || listBrace[j].eBraceType == e_BRACE_TYPE.FourWayBrace)
						{
							nHorNo++;
						}
						if (listBrace[j].eBraceType == e_BRACE_TYPE.VerticalBrace || listBrace[j].eBraceType == e_BRACE_TYPE.FourWayBrace)
						{
							nVerNo++;
						}
						if (listBrace[j].eBraceType == e_BRACE_TYPE.FourWayBrace)
						{
							nFourNo++;
						}
					}
					// The old braces are dropped, and new ones are inserted one by one from
					// nBraceStartIdx upward, so the slice keeps its start index.
					listBrace.RemoveRange(nBraceStartIdx, stLineInfo.nRealBraceCnt);
					// These are local copies of the line's end settings; the offset search below
					// may replace the start values with those of an earlier line.
					double dStartDist = stLineInfo.dStartDist;
					double dEndDist = stLineInfo.dEndDist;
					e_DIST_TYPE eStartDistType = stLineInfo.eStartDistType;
					e_DIST_TYPE eEndDistType = stLineInfo.eEndDistType;
					// dTotalLength starts as the target's own length and grows to cover the whole
					// run when offset lines come before it.
					double dTotalLength = stLineInfo.dLength;
					double dPrevLength = 0.0;
					double dOffsetLength = 0.0;
					bool bValveStart = stLineInfo.bValveStart;
					bool bNearStart = stLineInfo.bNearStart;
					bool bValveEnd = stLineInfo.bValveEnd;
					bool bNearEnd = stLineInfo.bNearEnd;
					bool bStart = stLineInfo.bStart;
					bool bEnd = stLineInfo.bEnd;
					int nFirstLineIdx = i;
					// When the line follows offset lines, the run is extended backward to the
					// nearest line marked bOffsetPrevLine, so spacing covers everything from that
					// line to the target.
					if (stLineInfo.bOffsetNextLine)
					{
						int nPrevIdx = i;
						// Each line passed on the way is added to dTotalLength, and offset lines
						// are also added to dOffsetLength. The loop ends only through the break on
						// finding the marked line.
						while (nPrevIdx >= 0)
						{
							nPrevIdx--;
							if (listLineInfo[nPrevIdx].bOffsetPrevLine)
							{
								// dPrevLength is the length of the run's first line. dOffsetLength
								// becomes that length plus the lengths of the offset lines passed,
								// and it bounds the check loop further down.
								dPrevLength = listLineInfo[nPrevIdx].dLength;
								dOffsetLength += dPrevLength;
								// The run now starts at nPrevIdx, which is stored in both
								// nFirstLineIdx and nOffsetPrevLineIdx. The start distance, start
								// type and start flags are taken from that line.
								stLineInfo.nOffsetPrevLineIdx = (nFirstLineIdx = nPrevIdx);
								dTotalLength += listLineInfo[nPrevIdx].dLength;
								dStartDist = listLineInfo[nPrevIdx].dStartDist;
								eStartDistType = listLineInfo[nPrevIdx].eStartDistType;
								bValveStart = listLineInfo[nPrevIdx].bValveStart;
								bNearStart = listLineInfo[nPrevIdx].bNearStart;
								bStart = listLineInfo[nPrevIdx].bStart;
								// The first case is a line before the run that is excluded from
								// bracing, with a run start longer than dNearDist - 100. The start
								// brace then goes 300 before the first line's end (dt600 below
								// dNearDist + 300, dt1800 below dHorDist + 300), or at dHorDist
								// with dt1800 for longer first lines.
								if (nPrevIdx - 1 >= 0 && listLineInfo[nPrevIdx - 1].bExceptBrace && (int)listLineInfo[nPrevIdx].dLength > (int)Global.dNearDist - 100)
								{
									if ((int)listLineInfo[nPrevIdx].dLength < (int)Global.dNearDist + 300)
									{
										dStartDist = listLineInfo[nPrevIdx].dLength - 300.0;
										eStartDistType = e_DIST_TYPE.dt600;
									}
									else if ((int)listLineInfo[nPrevIdx].dLength < (int)Global.dHorDist + 300)
									{
										dStartDist = listLineInfo[nPrevIdx].dLength - 300.0;
										eStartDistType = e_DIST_TYPE.dt1800;
									}
									else
									{
										dStartDist = Global.dHorDist;
										eStartDistType = e_DIST_TYPE.dt1800;
									}
								}
								else if (dStartDist > 0.0 && !((int)dPrevLength >= (int)dStartDist + 150 && (int)dTotalLength >= (int)dStartDist + 150))
								{
									// Otherwise, a positive start distance that leaves less than
									// 150 before the end of the first line, or before the run end,
									// becomes the first line's midpoint plus Constants.dMinMove.
									// Example: a first line of 1000 with a start of 900 fails 1000
									// >= 1050, so the start becomes 500 + dMinMove.
									dStartDist = dPrevLength / 2.0 + Constants.dMinMove;
								}
								break;
							}
							dTotalLength += listLineInfo[nPrevIdx].dLength;
							if (listLineInfo[nPrevIdx].bOffset)
							{
								dOffsetLength += listLineInfo[nPrevIdx].dLength;
							}
						}
					}
					// dPos is a position measured from the run start. dUnitPos and dMoveDist are
					// filled by GetUnitLineIndex, and nUnitIdx indexes listUnitLine.
					double dPos = 0.0;
					double dUnitPos = 0.0;
					double dMoveDist = 0.0;
					int nUnitIdx = 0;
					// The layout is chosen by truncated run length. A run of 6000 or more gets
					// evenly spaced braces; a run above Constants.nExceptLength and below 6000
					// gets a short series; anything shorter gets one four-way brace.
					if ((int)dTotalLength >= 6000)
					{
						// nBraceCnt starts from the count stored on the line. With bReCal, the
						// interval is spread over the span between the start and end distances
						// instead of over the whole run.
						int nBraceCnt = stLineInfo.nBraceCnt;
						int nSegCnt = nBraceCnt - 1;
						double dInterval = dTotalLength / nSegCnt;
						bool bReCal = stLineInfo.bReCal;
						if (bReCal)
						{
							dInterval = Global.IntCeiling((dTotalLength - dStartDist - dEndDist) / nSegCnt, -2);
						}
						// One extra segment is always added, and the interval is then recomputed
						// over the full length, or over the inner span when bReCal is set.
						// Example: 12000 with 3 braces becomes 3 segments, an interval of 4000,
						// and 4 braces.
						nSegCnt++;
						if (bReCal)
						{
							dInterval = Global.IntCeiling((dTotalLength - dStartDist - dEndDist) / nSegCnt, -2);
						}
						else if (nSegCnt > 1)
						{
							dInterval = Global.IntCeiling(dTotalLength / nSegCnt, -2);
						}
						nBraceCnt = nSegCnt + 1;
						// The flag is cleared on the record, but the local bReCal still drives the
						// positions for this rebuild.
						stLineInfo.bReCal = false;
						// A valve or near end on the line at nLineIdx, when that line is 650 or
						// shorter, puts the end distance at the line's midpoint plus
						// Constants.dMinMove. Example: a 600 line gives 300 + dMinMove.
						if ((bValveEnd || bNearEnd) && (int)listLineInfo[stLineInfo.nLineIdx].dLength <= 650)
						{
							dEndDist = listLineInfo[stLineInfo.nLineIdx].dLength / 2.0 + Constants.dMinMove;
						}
						// This is a dry run over the planned positions. Runs of two braces or
						// fewer are not checked, and only positions from dPrevLength to
						// dOffsetLength count; without an offset run dOffsetLength is 0, so every
						// position is skipped. The limit is broken when the interval plus the
						// distance to either edge of that part plus 300 is over
						// Global.dHorMaxLength. The first such case adds a segment and stops the
						// loop.
						for (int nChk = 0; nChk < nBraceCnt; nChk++)
						{
							if (nChk == 0)
							{
								dPos = dStartDist;
							}
							else if (nChk == nBraceCnt - 1)
							{
								dPos = dTotalLength - dEndDist;
							}
							else if (bReCal)
							{
								dPos = dStartDist + dInterval * nChk;
							}
							else
							{
								dPos = dInterval * nChk;
							}
							if (nBraceCnt <= 2 || (int)dPos < (int)dPrevLength || (int)dPos > (int)dOffsetLength || (int)dPos <= 0)
							{
								continue;
							}
							if ((int)dInterval + (dOffsetLength - dPos + 300.0) > (int)Global.dHorMaxLength || (int)dInterval + (dPos - dPrevLength + 300.0) > (int)Global.dHorMaxLength)
							{
								// A start or end position that breaks the limit moves that end
								// distance to the midpoint of its end line, then counts whole
								// dHorMaxLength steps in the inner span, and an exact fit goes on
								// to the next position. Example with a dHorMaxLength of 4000: an
								// inner span of 9000 gives 2 steps and a remainder of 1000, so 3
								// segments and 4 braces.
								if (nChk == 0)
								{
									dStartDist = listLineInfo[stLineInfo.nOffsetPrevLineIdx].dLength / 2.0 + Constants.dMinMove;
									nSegCnt = (int)(dTotalLength - dStartDist - dEndDist) / (int)Global.dHorMaxLength;
									if ((int)(dTotalLength - dStartDist - dEndDist) % (int)Global.dHorMaxLength <= 0)
									{
										continue;
									}
								}
								else if (nChk == nBraceCnt - 1)
								{
									dEndDist = listLineInfo[stLineInfo.nLineIdx].dLength / 2.0 + Constants.dMinMove;
									nSegCnt = (int)(dTotalLength - dStartDist - dEndDist) / (int)Global.dHorMaxLength;
									if ((int)(dTotalLength - dStartDist - dEndDist) % (int)Global.dHorMaxLength <= 0)
									{
										continue;
									}
								}
								// For a start or end case this turns the step count into a segment
								// count; for a middle position it adds one to the current count.
								nSegCnt++;
								if (bReCal)
								{
									dInterval = Global.IntCeiling((dTotalLength - dStartDist - dEndDist) / nSegCnt, -2);
								}
								else
								{
									dInterval = dTotalLength / nSegCnt;
									if (nSegCnt > 1)
									{
										dInterval = Global.IntCeiling(dTotalLength / nSegCnt, -2);
									}
								}
								nBraceCnt = nSegCnt + 1;
								break;
							}
						}
						// The record is reset before placement. nRealBraceCnt counts only braces
						// actually inserted, which can fall short of nBraceCnt when a position is
						// skipped.
						stLineInfo.nBraceCnt = nBraceCnt;
						stLineInfo.nRealBraceCnt = 0;
						stLineInfo.nBraceStartIdx = nBraceStartIdx;
						// Each pass takes a run position and finds the line and unit line it falls
						// on. It then sets the front and back gaps to the neighbouring braces,
						// picks a type and inserts the brace at the next slot of the slice. Even
						// and odd passes share the search but differ in their gap and type rules.
						for (int nBrace = 0; nBrace < nBraceCnt; nBrace++)
						{
							st_BRACE_SET_INFO stBrace = default(st_BRACE_SET_INFO);
							stBrace.strAreaName = strAreaName;
							if (nBrace == 0)
							{
								dPos = dStartDist;
							}
							else if (nBrace == nBraceCnt - 1)
							{
								dPos = dTotalLength - dEndDist;
							}
							else if (bReCal)
							{
								dPos = dStartDist + dInterval * nBrace;
							}
							else
							{
								dPos = dInterval * nBrace;
							}
							// A start type of dt0 means no brace at the run start, so the first
							// position is skipped.
							if (nBrace == 0 && eStartDistType == e_DIST_TYPE.dt0)
							{
								continue;
							}
							// An end type of dt0 places no last brace. Instead, the last brace
							// already inserted for this line takes the rest of the run as its back
							// gap and becomes the line's last brace, unless it already is one.
							if (nBrace == nBraceCnt - 1 && eEndDistType == e_DIST_TYPE.dt0)
							{
								stBrace = listBrace[nBraceStartIdx + stLineInfo.nRealBraceCnt - 1];
								if (stBrace.bLineLastBrace)
								{
									break;
								}
								// The back gap is measured from the previous planned position to
								// the run end. That position is dStartDist when nBrace is 1;
								// otherwise it is the previous middle position, using the same
								// formula as above.
								if (nBrace == 1)
								{
									stBrace.dBackDist = dTotalLength - dStartDist;
								}
								else if (bReCal)
								{
									stBrace.dBackDist = dTotalLength - (dStartDist + (nBrace - 1) * dInterval);
								}
								else
								{
									stBrace.dBackDist = dTotalLength - (nBrace - 1) * dInterval;
								}
								if (stBrace.eBraceType == e_BRACE_TYPE.FourWayBrace || stBrace.eBraceType == e_BRACE_TYPE.VerticalBrace)
								{
									stBrace.bVerticalEnd = true;
								}
								stBrace.bLineLastBrace = true;
								listBrace[nBraceStartIdx + stLineInfo.nRealBraceCnt - 1] = stBrace;
								break;
							}
							// Middle braces keep dtNormal at both ends. Only the first and last
							// braces take the line's start or end type and its valve or near mark,
							// and valve wins over near.
							stBrace.eStartDistType = e_DIST_TYPE.dtNormal;
							stBrace.eEndDistType = e_DIST_TYPE.dtNormal;
							if (nBrace == 0)
							{
								if (bValveStart)
								{
									stBrace.bValveBrace = true;
								}
								else if (bNearStart)
								{
									stBrace.bNearBrace = true;
								}
								stBrace.eStartDistType = eStartDistType;
							}
							else if (nBrace == nBraceCnt - 1)
							{
								if (bValveEnd)
								{
									stBrace.bValveBrace = true;
								}
								else if (bNearEnd)
								{
									stBrace.bNearBrace = true;
								}
								stBrace.eEndDistType = eEndDistType;
							}
							// Even passes come first here; the odd passes in the else branch
							// repeat the same search with different gap and type rules.
							if (nBrace % 2 == 0)
							{
								// Finds the line holding dPos by summing lengths from the run
								// start until they reach dPos. The loop runs only in an offset run
								// and always ends with a break; otherwise the brace stays on line
								// i at dPos.
								int nLineIdx = i;
								double dSumLength = 0.0;
								double dDist = dPos;
								int nSearchIdx = nFirstLineIdx;
								bool bMoved = false;
								while (stLineInfo.bOffsetNextLine)
								{
									dSumLength += listLineInfo[nSearchIdx].dLength;
									// Example: lengths of 2000, 500 and 4000 from the run start,
									// with a dPos of 5000. The sum first reaches dPos at 6500 on
									// the third line, so nLineIdx is that line, dSumLength falls
									// back to 2500 and dDist is 2500.
									if ((int)dSumLength >= (int)dPos)
									{
										// A position that lands on an offset line is moved off it:
										// to 300 before the end of the run's first line, or to 300
										// after the start of line i. Either line under 400 uses
										// its midpoint plus Constants.dMinMove instead.
										if (listLineInfo[nSearchIdx].bOffset)
										{
											// The first line is used when the target is marked
											// bStart and the run's first line is no longer than
											// dHorDist. The last brace always goes to line i.
											// Otherwise the nearer point wins: the first line's
											// end, or line i's start at dTotalLength minus its
											// length.
											if (bStart && listLineInfo[stLineInfo.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
											{
												nLineIdx = nFirstLineIdx;
												dDist = ((int)listLineInfo[nLineIdx].dLength < 400) ? (listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove) : (listLineInfo[nLineIdx].dLength - 300.0);
											}
											else if (nBrace == nBraceCnt - 1)
											{
												nLineIdx = i;
												dDist = ((int)listLineInfo[nLineIdx].dLength < 400) ? (listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove) : 300.0;
											}
											else if (Math.Abs(dPos - listLineInfo[nFirstLineIdx].dLength) > Math.Abs(dTotalLength - listLineInfo[i].dLength - dPos))
											{
												nLineIdx = i;
												dDist = 300.0;
												if ((int)listLineInfo[nLineIdx].dLength < 400)
												{
													dDist = listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove;
												}
											}
											else
											{
												nLineIdx = nFirstLineIdx;
												dDist = listLineInfo[nLineIdx].dLength - 300.0;
												if ((int)listLineInfo[nLineIdx].dLength < 400)
												{
													dDist = listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove;
												}
											}
											bMoved = true;
											break;
										}
										// On a line that is not offset, dSumLength drops back to
										// where this line starts, and dDist, set on the previous
										// pass, is the local distance on it.
										nLineIdx = nSearchIdx;
										dSumLength -= listLineInfo[nLineIdx].dLength;
										break;
									}
									nSearchIdx++;
									// This is the local distance on the next line, which is used
									// if the sum reaches dPos there.
									dDist = dPos - dSumLength;
								}
								stBrace.nIdx = nBraceStartIdx + stLineInfo.nRealBraceCnt;
								if (nBrace == 0)
								{
									// The first brace's front gap is measured from the run start.
									// When it lands on line i in an offset run, dSumLength is
									// added back to the local distance.
									if (nLineIdx == i && stLineInfo.bOffsetNextLine)
									{
										stBrace.dFrontDist = dDist + dSumLength;
									}
									else
									{
										stBrace.dFrontDist = dDist;
									}
									// With bReCal the back gap is the full interval; otherwise it
									// is the interval less the front gap.
									stBrace.dBackDist = (bReCal ? dInterval : (dInterval - stBrace.dFrontDist));
								}
								else
								{
									// A middle brace takes the previous brace's back gap as its
									// front gap, so the two neighbouring gaps agree.
									stBrace.dFrontDist = listBrace[stBrace.nIdx - 1].dBackDist;
									stBrace.dBackDist = dInterval;
								}
								// The last brace's front gap is whatever remains: the run length
								// minus the front gaps already placed minus dEndDist. Example: a
								// 12000 run with fronts of 1800, 3600 and 3600 and an end of 1800
								// leaves 1200.
								if (nBrace == nBraceCnt - 1)
								{
									double dFrontSum = 0.0;
									for (int l = 0; l < stLineInfo.nRealBraceCnt; l++)
									{
										dFrontSum += listBrace[l + stLineInfo.nBraceStartIdx].dFrontDist;
									}
									stBrace.dFrontDist = dTotalLength - dFrontSum - dEndDist;
									stBrace.dBackDist = dEndDist;
									if (stBrace.nIdx - 1 > -1)
									{
										st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
										if (!stPrevBrace.bLineLastBrace)
										{
											stPrevBrace.dBackDist = stBrace.dFrontDist;
										}
										listBrace[stBrace.nIdx - 1] = stPrevBrace;
									}
								}
								// A moved brace shifts its gaps by how far it moved: by dPos -
								// dDist on the first line, or by dSumLength + dDist - dPos on a
								// later line. The previous brace's back gap is then set to match.
								if (nBrace > 0 && bMoved)
								{
									stBrace.bMove = true;
									if (nLineIdx == nFirstLineIdx)
									{
										stBrace.dFrontDist = listBrace[stBrace.nIdx - 1].dBackDist - (dPos - dDist);
										stBrace.dBackDist += dPos - dDist;
									}
									else
									{
										stBrace.dFrontDist += dSumLength + dDist - dPos;
										stBrace.dBackDist -= dSumLength + dDist - dPos;
									}
									st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
									stPrevBrace.dBackDist = stBrace.dFrontDist;
									listBrace[stBrace.nIdx - 1] = stPrevBrace;
								}
								// GetUnitLineIndex maps the line and its local distance to a unit
								// line. A negative result skips this brace without inserting or
								// counting it; otherwise dUnitPos is the position on that unit
								// line.
								nUnitIdx = GetUnitLineIndex(stBrace, nLineIdx, dDist, out dUnitPos, out dMoveDist);
								if (nUnitIdx < 0)
								{
									continue;
								}
								stBrace.nUnitLineIdx = nUnitIdx;
								stBrace.nLineIdx = nLineIdx;
								// The point and angle come from the unit line's start, and dPos
								// switches to the unit-line position for GetSettingPosition.
								Line line = listUnitLine[nUnitIdx].line;
								Point3d pt3dStart = line.StartPoint;
								double dAngle = line.Angle;
								dPos = dUnitPos;
								// If the previous brace was moved and lies on the same line, or on
								// a line of this offset run, its back gap becomes this brace's
								// front gap. Its moved flag is cleared so it is not matched again.
								if (stBrace.nIdx > 0 && listBrace[stBrace.nIdx - 1].bMove && (listBrace[stBrace.nIdx - 1].nLineIdx == stBrace.nLineIdx || (listBrace[stBrace.nIdx - 1].nLineIdx != stBrace.nLineIdx && stLineInfo.bOffsetNextLine && listBrace[stBrace.nIdx - 1].nLineIdx >= stLineInfo.nOffsetPrevLineIdx)))
								{
									st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
									stBrace.dFrontDist = stPrevBrace.dBackDist;
									stPrevBrace.bMove = false;
									listBrace[stBrace.nIdx - 1] = stPrevBrace;
								}
								// A nonzero truncated dMoveDist shifts the brace along its line:
								// the front gap grows and the back gap shrinks by that amount. The
								// previous brace's back gap grows to match unless that brace ends
								// its line, and for the first brace dStartDist takes the new unit
								// position.
								if ((int)dMoveDist != 0)
								{
									if (nBrace == 0)
									{
										dStartDist = dUnitPos;
									}
									stBrace.dFrontDist += dMoveDist;
									stBrace.dBackDist -= dMoveDist;
									stBrace.bMove = true;
									if (stBrace.nIdx > 0 && !listBrace[stBrace.nIdx - 1].bLineLastBrace)
									{
										st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
										stPrevBrace.dBackDist += dMoveDist;
										listBrace[stBrace.nIdx - 1] = stPrevBrace;
									}
								}
								// Type for even passes: four-way whenever the start is a valve, a
								// near point, dt600 or dt0, or spacing was recalculated. With an
								// odd count, four-way only toward a dt600 or dt0 end. With an even
								// count, only the last brace can be four-way: at a dt600 or dt0
								// end, or a dt1800 end when the area list's last brace is four-way
								// and this span exceeds dHorMaxLength.
								if (bValveStart || bNearStart || eStartDistType == e_DIST_TYPE.dt600 || eStartDistType == e_DIST_TYPE.dt0 || bReCal)
								{
									stBrace.eBraceType = e_BRACE_TYPE.FourWayBrace;
									stBrace.nVerBraceIdx = nVerNo++;
									stBrace.nHorBraceIdx = nHorNo++;
									stBrace.nFourBraceIdx = nFourNo++;
								}
								else if (nBraceCnt % 2 == 1)
								{
									if (eEndDistType == e_DIST_TYPE.dt600 || eEndDistType == e_DIST_TYPE.dt0)
									{
										stBrace.eBraceType = e_BRACE_TYPE.FourWayBrace;
										stBrace.nVerBraceIdx = nVerNo++;
										stBrace.nHorBraceIdx = nHorNo++;
										stBrace.nFourBraceIdx = nFourNo++;
									}
									else
									{
										stBrace.eBraceType = e_BRACE_TYPE.HorizontalBrace;
										stBrace.nHorBraceIdx = nHorNo++;
									}
								}
								else if (nBrace == nBraceCnt - 1 && (eEndDistType == e_DIST_TYPE.dt600 || eEndDistType == e_DIST_TYPE.dt0 || (eEndDistType == e_DIST_TYPE.dt1800 && listBrace[listBrace.Count - 1].eBraceType == e_BRACE_TYPE.FourWayBrace && (int)(stBrace.dFrontDist + stBrace.dBackDist) > Global.dHorMaxLength)))
								{
									stBrace.eBraceType = e_BRACE_TYPE.FourWayBrace;
									stBrace.nVerBraceIdx = nVerNo++;
									stBrace.nHorBraceIdx = nHorNo++;
									stBrace.nFourBraceIdx = nFourNo++;
								}
								else
								{
									stBrace.eBraceType = e_BRACE_TYPE.HorizontalBrace;
									stBrace.nHorBraceIdx = nHorNo++;
								}
								// The last brace is marked as the line's last. A horizontal last
								// brace that follows a vertical or four-way brace sets
								// bVerticalEnd on that earlier brace.
								if (nBrace == nBraceCnt - 1 && stBrace.nIdx - 1 > -1)
								{
									st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
									stBrace.bLineLastBrace = true;
									if (stBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace && (listBrace[stBrace.nIdx - 1].eBraceType == e_BRACE_TYPE.VerticalBrace || listBrace[stBrace.nIdx - 1].eBraceType == e_BRACE_TYPE.FourWayBrace))
									{
										stPrevBrace.bVerticalEnd = true;
										listBrace[stBrace.nIdx - 1] = stPrevBrace;
									}
								}
								// Each insert moves every later brace up one slot, which is why
								// later lines' indices are shifted and later braces renumbered
								// after the pass.
								stBrace.pt3dBrace = GetSettingPosition(dAngle, dPos, pt3dStart, e_BRACE_TERMINAL_POSITION.start);
								stBrace.strBraceName = GetBraceDir(listUnitLine[nUnitIdx].strLayer, stBrace.eBraceType, dAngle, out stBrace.dBraceAngle, out stBrace.strCaliber);
								listBrace.Insert(stBrace.nIdx, stBrace);
								stLineInfo.nRealBraceCnt++;
							}
							else
							{
								// Odd passes use the same search as the even passes above.
								int nLineIdx = i;
								double dSumLength = 0.0;
								double dDist = dPos;
								int nSearchIdx = nFirstLineIdx;
								bool bMoved = false;
								while (stLineInfo.bOffsetNextLine)
								{
									dSumLength += listLineInfo[nSearchIdx].dLength;
									if ((int)dSumLength >= (int)dPos)
									{
										if (listLineInfo[nSearchIdx].bOffset)
										{
											if (bStart && listLineInfo[stLineInfo.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
											{
												nLineIdx = nFirstLineIdx;
												dDist = ((int)listLineInfo[nLineIdx].dLength < 400) ? (listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove) : (listLineInfo[nLineIdx].dLength - 300.0);
											}
											else if (nBrace == nBraceCnt - 1)
											{
												nLineIdx = i;
												dDist = ((int)listLineInfo[nLineIdx].dLength < 400) ? (listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove) : 300.0;
											}
											else if ((int)Math.Abs(dPos - listLineInfo[nFirstLineIdx].dLength) > (int)Math.Abs(dTotalLength - listLineInfo[i].dLength - dPos))
											{
												nLineIdx = i;
												dDist = 300.0;
												if ((int)listLineInfo[nLineIdx].dLength < 400)
												{
													dDist = listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove;
												}
											}
											else
											{
												nLineIdx = nFirstLineIdx;
												dDist = listLineInfo[nLineIdx].dLength - 300.0;
												if ((int)listLineInfo[nLineIdx].dLength < 400)
												{
													dDist = listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove;
												}
											}
											bMoved = true;
											break;
										}
										nLineIdx = nSearchIdx;
										dSumLength -= listLineInfo[nLineIdx].dLength;
										break;
									}
									nSearchIdx++;
									dDist = dPos - dSumLength;
								}
								stBrace.nIdx = nBraceStartIdx + stLineInfo.nRealBraceCnt;
								// The second brace, when it follows a horizontal first brace,
								// starts a vertical stretch.
								if (nBrace == 1 && listBrace[stBrace.nIdx - 1].eBraceType == e_BRACE_TYPE.HorizontalBrace)
								{
									stBrace.bVerticalStart = true;
								}
								// With no start distance, the front and back gaps are both the
								// interval. Otherwise the front gap follows the previous brace's
								// back gap, or dStartDist at the head of the list.
								if (dStartDist == 0.0)
								{
									stBrace.dFrontDist = dInterval;
									stBrace.dBackDist = dInterval;
								}
								else
								{
									if (stBrace.nIdx - 1 > -1)
									{
										stBrace.dFrontDist = listBrace[stBrace.nIdx - 1].dBackDist;
									}
									else
									{
										stBrace.dFrontDist = dStartDist;
									}
									stBrace.dBackDist = dInterval;
								}
								if (nBrace == nBraceCnt - 1)
								{
									double dFrontSum = 0.0;
									for (int m = 0; m < stLineInfo.nRealBraceCnt; m++)
									{
										dFrontSum += listBrace[m + stLineInfo.nBraceStartIdx].dFrontDist;
									}
									stBrace.dFrontDist = dTotalLength - dFrontSum - dEndDist;
									stBrace.dBackDist = dEndDist;
									if (stBrace.nIdx - 1 > -1)
									{
										st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
										if (!stPrevBrace.bLineLastBrace)
										{
											stPrevBrace.dBackDist = stBrace.dFrontDist;
										}
										listBrace[stBrace.nIdx - 1] = stPrevBrace;
									}
								}
								// Same shift as in the even passes, except that with a start
								// distance of 0 the gaps shift from their interval values. The
								// previous brace is left unchanged for the second brace of such a
								// run.
								if (nBrace > 0 && bMoved)
								{
									stBrace.bMove = true;
									if (nLineIdx == nFirstLineIdx)
									{
										if (dStartDist == 0.0)
										{
											stBrace.dFrontDist -= dPos - dDist;
											stBrace.dBackDist += dPos - dDist;
										}
										else
										{
											stBrace.dFrontDist = listBrace[stBrace.nIdx - 1].dBackDist - (dPos - dDist);
											stBrace.dBackDist += dPos - dDist;
										}
									}
									else
									{
										stBrace.dFrontDist = dSumLength + dDist - dPos + listBrace[stBrace.nIdx - 1].dBackDist;
										stBrace.dBackDist -= dSumLength + dDist - dPos;
									}
									if (nBrace > 1 || (nBrace == 1 && dStartDist > 0.0))
									{
										st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
										stPrevBrace.dBackDist = stBrace.dFrontDist;
										listBrace[stBrace.nIdx - 1] = stPrevBrace;
									}
								}
								nUnitIdx = GetUnitLineIndex(stBrace, nLineIdx, dDist, out dUnitPos, out dMoveDist);
								if (nUnitIdx < 0)
								{
									continue;
								}
								stBrace.nUnitLineIdx = nUnitIdx;
								stBrace.nLineIdx = nLineIdx;
								Line line = listUnitLine[nUnitIdx].line;
								Point3d pt3dStart = line.StartPoint;
								double dAngle = line.Angle;
								dPos = dUnitPos;
								if (stBrace.nIdx > 0 && listBrace[stBrace.nIdx - 1].bMove && (listBrace[stBrace.nIdx - 1].nLineIdx == stBrace.nLineIdx || (listBrace[stBrace.nIdx - 1].nLineIdx != stBrace.nLineIdx && stLineInfo.bOffsetNextLine && listBrace[stBrace.nIdx - 1].nLineIdx >= stLineInfo.nOffsetPrevLineIdx)))
								{
									st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
									stBrace.dFrontDist = stPrevBrace.dBackDist;
									stPrevBrace.bMove = false;
									listBrace[stBrace.nIdx - 1] = stPrevBrace;
								}
								if ((int)dMoveDist != 0)
								{
									if (nBrace == 0)
									{
										dStartDist = dUnitPos;
									}
									stBrace.dFrontDist += dMoveDist;
									stBrace.dBackDist -= dMoveDist;
									stBrace.bMove = true;
									if (stBrace.nIdx > 0 && !listBrace[stBrace.nIdx - 1].bLineLastBrace)
									{
										st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
										stPrevBrace.dBackDist += dMoveDist;
										listBrace[stBrace.nIdx - 1] = stPrevBrace;
									}
								}
								// Type for odd passes when the start is special or spacing was
								// recalculated: horizontal, except that the last brace is four-way
								// at a dt600 or dt0 end, or at a dt1800 end after a four-way
								// area-list last brace with a span over dHorMaxLength.
								if (bValveStart || bNearStart || eStartDistType == e_DIST_TYPE.dt600 || eStartDistType == e_DIST_TYPE.dt0 || bReCal)
								{
									if (nBrace == nBraceCnt - 1 && (eEndDistType == e_DIST_TYPE.dt600 || eEndDistType == e_DIST_TYPE.dt0 || (eEndDistType == e_DIST_TYPE.dt1800 && listBrace[listBrace.Count - 1].eBraceType == e_BRACE_TYPE.FourWayBrace && (int)(stBrace.dFrontDist + stBrace.dBackDist) > Global.dHorMaxLength)))
									{
										stBrace.eBraceType = e_BRACE_TYPE.FourWayBrace;
										stBrace.nVerBraceIdx = nVerNo++;
										stBrace.nHorBraceIdx = nHorNo++;
										stBrace.nFourBraceIdx = nFourNo++;
									}
									else
									{
										stBrace.eBraceType = e_BRACE_TYPE.HorizontalBrace;
										stBrace.nHorBraceIdx = nHorNo++;
									}
								}
								else if (nBraceCnt % 2 == 0)
								{
									st_LINE_INFO stNextLine = default(st_LINE_INFO);
									if (i + 1 < listLineInfo.Count)
									{
										stNextLine = listLineInfo[i + 1];
									}
									// With an even count, this pass is four-way for a dt600 or dt0
									// end, for dt1800 at both ends, or for a dt1800 start on a
									// bEnd line. It is also four-way for a dt1800 start when the
									// next line is an end line no longer than nExceptLength.
									if (eEndDistType == e_DIST_TYPE.dt600 || eEndDistType == e_DIST_TYPE.dt0 || (eStartDistType == e_DIST_TYPE.dt1800 && eEndDistType == e_DIST_TYPE.dt1800) || (eStartDistType == e_DIST_TYPE.dt1800 && stLineInfo.bEnd) || (eStartDistType == e_DIST_TYPE.dt1800 && !stLineInfo.bEnd && (int)stNextLine.dLength <= Constants.nExceptLength && stNextLine.bEnd))
									{
										stBrace.eBraceType = e_BRACE_TYPE.FourWayBrace;
										stBrace.nVerBraceIdx = nVerNo++;
										stBrace.nHorBraceIdx = nHorNo++;
										stBrace.nFourBraceIdx = nFourNo++;
									}
									else
									{
										stBrace.eBraceType = e_BRACE_TYPE.HorizontalBrace;
										stBrace.nHorBraceIdx = nHorNo++;
									}
								}
								else if (bValveStart || bNearStart || eStartDistType == e_DIST_TYPE.dt600 || eStartDistType == e_DIST_TYPE.dt0 || eEndDistType == e_DIST_TYPE.dt0 || eEndDistType == e_DIST_TYPE.dt600)
								{
									stBrace.eBraceType = e_BRACE_TYPE.HorizontalBrace;
									stBrace.nHorBraceIdx = nHorNo++;
								}
								else
								{
									stBrace.eBraceType = e_BRACE_TYPE.FourWayBrace;
									stBrace.nVerBraceIdx = nVerNo++;
									stBrace.nHorBraceIdx = nHorNo++;
									stBrace.nFourBraceIdx = nFourNo++;
								}
								if (nBrace == nBraceCnt - 1 && stBrace.nIdx - 1 > -1)
								{
									st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
									stBrace.bLineLastBrace = true;
									if (stBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace && (listBrace[stBrace.nIdx - 1].eBraceType == e_BRACE_TYPE.VerticalBrace || listBrace[stBrace.nIdx - 1].eBraceType == e_BRACE_TYPE.FourWayBrace))
									{
										stPrevBrace.bVerticalEnd = true;
										listBrace[stBrace.nIdx - 1] = stPrevBrace;
									}
								}
								stBrace.pt3dBrace = GetSettingPosition(dAngle, dPos, pt3dStart, e_BRACE_TERMINAL_POSITION.start);
								stBrace.strBraceName = GetBraceDir(listUnitLine[nUnitIdx].strLayer, stBrace.eBraceType, dAngle, out stBrace.dBraceAngle, out stBrace.strCaliber);
								listBrace.Insert(stBrace.nIdx, stBrace);
								stLineInfo.nRealBraceCnt++;
							}
						}
						// The end index closes the slice over the braces actually inserted; with
						// none inserted, it is one below the start.
						stLineInfo.nBraceEndIdx = stLineInfo.nBraceStartIdx + stLineInfo.nRealBraceCnt - 1;
					}
					else if ((int)dTotalLength > Constants.nExceptLength && (int)dTotalLength < 6000)
					{
						// Medium runs get the stored count plus one braces, spaced at the run
						// length over the new segment count. Example: a stored count of 2 on a
						// 4500 run gives 3 braces 2250 apart.
						int nBraceCnt = listLineInfo[i].nBraceCnt;
						int nSegCnt = nBraceCnt - 1;
						nSegCnt++;
						double dInterval = dTotalLength / nSegCnt;
						nBraceCnt = nSegCnt + 1;
						if (nBraceCnt > 1)
						{
							// Ends that are not dt600 are forced to dt1800 at Global.dHorDist.
							if (eStartDistType != e_DIST_TYPE.dt600)
							{
								eStartDistType = e_DIST_TYPE.dt1800;
								dStartDist = Global.dHorDist;
							}
							if (eEndDistType != e_DIST_TYPE.dt600)
							{
								eEndDistType = e_DIST_TYPE.dt1800;
								dEndDist = Global.dHorDist;
							}
							stLineInfo.nBraceCnt = nBraceCnt;
							stLineInfo.nRealBraceCnt = 0;
							stLineInfo.nBraceStartIdx = nBraceStartIdx;
							for (int nBrace = 0; nBrace < nBraceCnt; nBrace++)
							{
								st_BRACE_SET_INFO stBrace = default(st_BRACE_SET_INFO);
								stBrace.strAreaName = strAreaName;
								stBrace.eBraceType = e_BRACE_TYPE.HorizontalBrace;
								stBrace.nIdx = nBraceStartIdx + stLineInfo.nRealBraceCnt;
								// The first brace is always four-way. Its start distance is the
								// valve or near distance with dt600, stays as it is on a bEnd line
								// already at dt600, or is otherwise dHorDist. Later braces are
								// horizontal and chain their front gap to the previous back gap.
								if (nBrace == 0)
								{
									if (bValveStart || bNearStart)
									{
										if (bValveStart)
										{
											stBrace.bValveBrace = true;
										}
										else if (bNearStart)
										{
											stBrace.bNearBrace = true;
										}
										dStartDist = (bValveStart ? Global.dValveDist : Global.dNearDist);
										eStartDistType = e_DIST_TYPE.dt600;
									}
									else if (!bValveStart && !bNearStart && bEnd)
									{
										if (eStartDistType != e_DIST_TYPE.dt600)
										{
											dStartDist = Global.dHorDist;
											eStartDistType = e_DIST_TYPE.dt1800;
										}
									}
									else
									{
										dStartDist = Global.dHorDist;
										eStartDistType = e_DIST_TYPE.dt1800;
									}
									dPos = dStartDist;
									stBrace.eBraceType = e_BRACE_TYPE.FourWayBrace;
									stBrace.nVerBraceIdx = nVerNo++;
									stBrace.nHorBraceIdx = nHorNo++;
									stBrace.nFourBraceIdx = nFourNo++;
								}
								else
								{
									dPos = dInterval * nBrace;
									stBrace.dFrontDist = listBrace[stBrace.nIdx - 1].dBackDist;
									stBrace.dBackDist = dInterval;
									stBrace.nHorBraceIdx = nHorNo++;
								}
								stBrace.eStartDistType = eStartDistType;
								stBrace.eEndDistType = eEndDistType;
								int nLineIdx = i;
								double dSumLength = 0.0;
								double dDist = dPos;
								int nSearchIdx = nFirstLineIdx;
								bool bMoved = false;
								// With a valve or near start, every brace of the series is placed
								// on the first line at dStartDist and gets its gaps from it,
								// without the search.
								if (bValveStart || bNearStart)
								{
									nLineIdx = nFirstLineIdx;
									dDist = dStartDist;
									stBrace.dFrontDist = dStartDist;
									stBrace.dBackDist = dTotalLength - stBrace.dFrontDist;
								}
								else
								{
									while (stLineInfo.bOffsetNextLine)
									{
										dSumLength += listLineInfo[nSearchIdx].dLength;
										if ((int)dSumLength >= (int)dPos)
										{
											if (listLineInfo[nSearchIdx].bOffset)
											{
												if (bStart && listLineInfo[stLineInfo.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
												{
													nLineIdx = nFirstLineIdx;
													dDist = ((int)listLineInfo[nLineIdx].dLength < 400) ? (listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove) : (listLineInfo[nLineIdx].dLength - 300.0);
												}
												else if (nBrace == nBraceCnt - 1)
												{
													nLineIdx = i;
													dDist = ((int)listLineInfo[nLineIdx].dLength < 400) ? (listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove) : 300.0;
												}
												else if ((int)Math.Abs(dPos - listLineInfo[nFirstLineIdx].dLength) > (int)Math.Abs(dTotalLength - listLineInfo[i].dLength - dPos))
												{
													nLineIdx = i;
													dDist = 300.0;
													if ((int)listLineInfo[nLineIdx].dLength < 400)
													{
														dDist = listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove;
													}
												}
												else
												{
													nLineIdx = nFirstLineIdx;
													dDist = listLineInfo[nLineIdx].dLength - 300.0;
													if ((int)listLineInfo[nLineIdx].dLength < 400)
													{
														dDist = listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove;
													}
												}
												bMoved = true;
												break;
											}
											nLineIdx = nSearchIdx;
											dSumLength -= listLineInfo[nLineIdx].dLength;
											break;
										}
										nSearchIdx++;
										dDist = dPos - dSumLength;
									}
									// After the first pass of a run that starts at line i,
									// nFirstLineIdx steps back one line. Later searches and the
									// nLineIdx == nFirstLineIdx tests then use the line before i.
									if (nFirstLineIdx > 0 && nFirstLineIdx == i)
									{
										nFirstLineIdx--;
									}
									if (nBrace == 1 && listBrace[stBrace.nIdx - 1].eBraceType == e_BRACE_TYPE.HorizontalBrace)
									{
										stBrace.bVerticalStart = true;
									}
									if (dStartDist == 0.0)
									{
										stBrace.dFrontDist = dInterval;
										stBrace.dBackDist = dInterval;
									}
									else
									{
										if (stBrace.nIdx - 1 > -1)
										{
											stBrace.dFrontDist = listBrace[stBrace.nIdx - 1].dBackDist;
										}
										else
										{
											stBrace.dFrontDist = dStartDist;
										}
										stBrace.dBackDist = dInterval;
									}
									// The last brace sits dEndDist before the run end. At a valve
									// or near end on a line of 650 or less, dEndDist becomes that
									// line's midpoint plus dMinMove, and dDist is measured from
									// the line's start.
									if (nBrace == nBraceCnt - 1)
									{
										if (bValveEnd || bNearEnd)
										{
											if (bValveEnd)
											{
												stBrace.bValveBrace = true;
											}
											else if (bNearEnd)
											{
												stBrace.bNearBrace = true;
											}
											if (listLineInfo[nLineIdx].dLength <= 650.0)
											{
												dEndDist = listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove;
											}
											dDist = listLineInfo[nLineIdx].dLength - dEndDist;
										}
										dPos = dTotalLength - dEndDist;
										// The front gap is the rest of the run after the front
										// gaps already placed; if none were placed, dEndDist is
										// taken off the chained gap.
										if (stLineInfo.nRealBraceCnt > 0)
										{
											double dFrontSum = 0.0;
											for (int n = 0; n < stLineInfo.nRealBraceCnt; n++)
											{
												dFrontSum += listBrace[n + stLineInfo.nBraceStartIdx].dFrontDist;
											}
											stBrace.dFrontDist = dTotalLength - dFrontSum - dEndDist;
										}
										else
										{
											stBrace.dFrontDist -= dEndDist;
										}
										stBrace.dBackDist = dEndDist;
										if (stBrace.nIdx - 1 > -1)
										{
											st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
											if (!stPrevBrace.bLineLastBrace)
											{
												stPrevBrace.dBackDist = stBrace.dFrontDist;
											}
											listBrace[stBrace.nIdx - 1] = stPrevBrace;
											stBrace.bLineLastBrace = true;
											if (stBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace && (listBrace[stBrace.nIdx - 1].eBraceType == e_BRACE_TYPE.VerticalBrace || listBrace[stBrace.nIdx - 1].eBraceType == e_BRACE_TYPE.FourWayBrace))
											{
												stPrevBrace.bVerticalEnd = true;
												listBrace[stBrace.nIdx - 1] = stPrevBrace;
											}
										}
									}
									if (nBrace > 0 && bMoved)
									{
										stBrace.bMove = true;
										if (nLineIdx == nFirstLineIdx)
										{
											if (dStartDist == 0.0)
											{
												stBrace.dFrontDist -= dPos - dDist;
												stBrace.dBackDist += dPos - dDist;
											}
											else
											{
												stBrace.dFrontDist = listBrace[stBrace.nIdx - 1].dBackDist - (dPos - dDist);
												stBrace.dBackDist += dPos - dDist;
											}
										}
										else
										{
											stBrace.dFrontDist = dSumLength + dDist - dPos + listBrace[stBrace.nIdx - 1].dBackDist;
											stBrace.dBackDist -= dSumLength + dDist - dPos;
										}
										if (nBrace > 1 || (nBrace == 1 && dStartDist > 0.0))
										{
											st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
											stPrevBrace.dBackDist = stBrace.dFrontDist;
											listBrace[stBrace.nIdx - 1] = stPrevBrace;
										}
									}
								}
								// Same unit-line mapping as in the long layout, but dPos keeps its
								// run value here.
								nUnitIdx = GetUnitLineIndex(stBrace, nLineIdx, dDist, out dUnitPos, out dMoveDist);
								if (nUnitIdx < 0)
								{
									continue;
								}
								stBrace.nUnitLineIdx = nUnitIdx;
								stBrace.nLineIdx = nLineIdx;
								Line line = listUnitLine[nUnitIdx].line;
								Point3d pt3dStart = line.StartPoint;
								double dAngle = line.Angle;
								if (stBrace.nIdx > 0 && listBrace[stBrace.nIdx - 1].bMove && (listBrace[stBrace.nIdx - 1].nLineIdx == stBrace.nLineIdx || (listBrace[stBrace.nIdx - 1].nLineIdx != stBrace.nLineIdx && stLineInfo.bOffsetNextLine && listBrace[stBrace.nIdx - 1].nLineIdx >= stLineInfo.nOffsetPrevLineIdx)))
								{
									st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
									stBrace.dFrontDist = stPrevBrace.dBackDist;
									stPrevBrace.bMove = false;
									listBrace[stBrace.nIdx - 1] = stPrevBrace;
								}
								if ((int)dMoveDist != 0)
								{
									if (nBrace == 0)
									{
										dStartDist = dUnitPos;
									}
									stBrace.dFrontDist += dMoveDist;
									stBrace.dBackDist -= dMoveDist;
									stBrace.bMove = true;
									if (stBrace.nIdx > 0 && !listBrace[stBrace.nIdx - 1].bLineLastBrace)
									{
										st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
										stPrevBrace.dBackDist += dMoveDist;
										listBrace[stBrace.nIdx - 1] = stPrevBrace;
									}
								}
								// The point is computed from the brace's own position on its unit
								// line.
								stBrace.pt3dBrace = GetSettingPosition(dAngle, dUnitPos, pt3dStart, e_BRACE_TERMINAL_POSITION.start);
								stBrace.strBraceName = GetBraceDir(line.Layer, stBrace.eBraceType, dAngle, out stBrace.dBraceAngle, out stBrace.strCaliber);
								listBrace.Insert(stBrace.nIdx, stBrace);
								stLineInfo.nRealBraceCnt++;
							}
							stLineInfo.nBraceEndIdx = stLineInfo.nBraceStartIdx + stLineInfo.nRealBraceCnt - 1;
						}
						else
						{
							// A single brace is used when the stored count was zero or less. It is
							// always four-way and the line's last brace, with both vertical flags
							// set.
							st_BRACE_SET_INFO stBrace = default(st_BRACE_SET_INFO);
							stBrace.strAreaName = strAreaName;
							stBrace.nIdx = nBraceStartIdx;
							// The start distance is chosen by priority. A valve or near start
							// gives an end type of dt0; a bEnd line not at dt600 is centred; then
							// come a valve or near end, a dtCenter start, and a dt600 start at
							// dNearDist. The fallback is dEndDist before the run end with a start
							// type of dt0, and centred means half the run plus Constants.dMinMove.
							if (bValveStart || bNearStart)
							{
								dStartDist = (bValveStart ? Global.dValveDist : Global.dNearDist);
								eStartDistType = e_DIST_TYPE.dt600;
								dEndDist = 0.0;
								eEndDistType = e_DIST_TYPE.dt0;
							}
							else if (!bValveStart && !bNearStart && bEnd)
							{
								if (eStartDistType != e_DIST_TYPE.dt600)
								{
									dStartDist = dTotalLength / 2.0 + Constants.dMinMove;
									eStartDistType = e_DIST_TYPE.dtCenter;
									dEndDist = dTotalLength - dStartDist;
									eEndDistType = e_DIST_TYPE.dtCenter;
								}
							}
							else if (bValveEnd || bNearEnd)
							{
								if (bValveEnd)
								{
									stBrace.bValveBrace = true;
								}
								else if (bNearEnd)
								{
									stBrace.bNearBrace = true;
								}
								dEndDist = (bValveEnd ? Global.dValveDist : Global.dNearDist);
								eEndDistType = e_DIST_TYPE.dt600;
							}
							else if (eStartDistType == e_DIST_TYPE.dtCenter)
							{
								dStartDist = dTotalLength / 2.0 + Constants.dMinMove;
								eStartDistType = e_DIST_TYPE.dtCenter;
								dEndDist = dTotalLength - dStartDist;
								eEndDistType = e_DIST_TYPE.dtCenter;
							}
							else if (eStartDistType == e_DIST_TYPE.dt600)
							{
								dStartDist = Global.dNearDist;
								eStartDistType = e_DIST_TYPE.dt600;
								dEndDist = 0.0;
								eEndDistType = e_DIST_TYPE.dt0;
							}
							else
							{
								dStartDist = dTotalLength - dEndDist;
								eStartDistType = e_DIST_TYPE.dt0;
							}
							int nLineIdx = i;
							dPos = dStartDist;
							double dSumLength = 0.0;
							double dDist = dPos;
							int nSearchIdx = nFirstLineIdx;
							bool bMoved = false;
							// A valve or near start takes the first line. A valve or near end
							// takes line i, with dEndDist set to the midpoint plus dMinMove on
							// lines of 650 or less. Otherwise the search runs, but without the
							// bStart and last-brace cases.
							if (bValveStart || bNearStart)
							{
								nLineIdx = nFirstLineIdx;
								dDist = dStartDist;
								stBrace.dFrontDist = dStartDist;
								stBrace.dBackDist = dTotalLength - stBrace.dFrontDist;
							}
							else if (bValveEnd || bNearEnd)
							{
								if (listLineInfo[nLineIdx].dLength <= 650.0)
								{
									dEndDist = listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove;
								}
								dDist = listLineInfo[nLineIdx].dLength - dEndDist;
								stBrace.dFrontDist = dTotalLength - dEndDist;
								stBrace.dBackDist = dEndDist;
							}
							else
							{
								while (stLineInfo.bOffsetNextLine)
								{
									dSumLength += listLineInfo[nSearchIdx].dLength;
									if ((int)dSumLength >= (int)dPos)
									{
										if (listLineInfo[nSearchIdx].bOffset)
										{
											if ((int)Math.Abs(dPos - listLineInfo[nFirstLineIdx].dLength) > (int)Math.Abs(dTotalLength - listLineInfo[i].dLength - dPos))
											{
												nLineIdx = i;
												dDist = 300.0;
												if ((int)listLineInfo[nLineIdx].dLength < 400)
												{
													dDist = listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove;
												}
											}
											else
											{
												nLineIdx = nFirstLineIdx;
												dDist = listLineInfo[nFirstLineIdx].dLength - 300.0;
												if ((int)listLineInfo[nLineIdx].dLength < 400)
												{
													dDist = listLineInfo[nLineIdx].dLength / 2.0 + Constants.dMinMove;
												}
											}
											bMoved = true;
											break;
										}
										nLineIdx = nSearchIdx;
										dSumLength -= listLineInfo[nLineIdx].dLength;
										break;
									}
									nSearchIdx++;
									dDist = dPos - dSumLength;
								}
								if (nFirstLineIdx > 0 && nFirstLineIdx == i)
								{
									nFirstLineIdx--;
								}
								// A moved brace's front gap is its run position: the local
								// distance on the first line, or dSumLength plus that distance on
								// a later line.
								if (bMoved)
								{
									stBrace.bMove = true;
									if (nLineIdx == nFirstLineIdx)
									{
										stBrace.dFrontDist = dDist;
									}
									else
									{
										stBrace.dFrontDist = dSumLength + dDist;
									}
									stBrace.dBackDist = dTotalLength - stBrace.dFrontDist;
								}
								else
								{
									// Without an offset run the search never runs, so the gaps
									// split the run at dPos.
									if (!stLineInfo.bOffsetNextLine)
									{
										dDist = dPos;
									}
									stBrace.dFrontDist = dPos;
									stBrace.dBackDist = dTotalLength - stBrace.dFrontDist;
								}
							}
							stBrace.bLineLastBrace = true;
							stBrace.eStartDistType = eStartDistType;
							stBrace.eEndDistType = eEndDistType;
							stBrace.eBraceType = e_BRACE_TYPE.FourWayBrace;
							nUnitIdx = GetUnitLineIndex(stBrace, nLineIdx, dDist, out dUnitPos, out dMoveDist);
							// This continue leaves the current pass of the line loop, so the
							// record write-back and nShiftCnt update at the end of the pass do not
							// run.
							if (nUnitIdx < 0)
							{
								continue;
							}
							stBrace.nUnitLineIdx = nUnitIdx;
							stBrace.nLineIdx = nLineIdx;
							Line line = listUnitLine[nUnitIdx].line;
							Point3d pt3dStart = line.StartPoint;
							double dAngle = line.Angle;
							dPos = dUnitPos;
							stBrace.nVerBraceIdx = nVerNo++;
							stBrace.nHorBraceIdx = nHorNo++;
							stBrace.nFourBraceIdx = nFourNo++;
							stBrace.bVerticalStart = (stBrace.bVerticalEnd = true);
							if (stBrace.nIdx > 0 && listBrace[stBrace.nIdx - 1].bMove && (listBrace[stBrace.nIdx - 1].nLineIdx == stBrace.nLineIdx || (listBrace[stBrace.nIdx - 1].nLineIdx != stBrace.nLineIdx && stLineInfo.bOffsetNextLine && listBrace[stBrace.nIdx - 1].nLineIdx >= stLineInfo.nOffsetPrevLineIdx)))
							{
								st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
								stBrace.dFrontDist = stPrevBrace.dBackDist;
								stPrevBrace.bMove = false;
								listBrace[stBrace.nIdx - 1] = stPrevBrace;
							}
							if ((int)dMoveDist != 0)
							{
								stBrace.dFrontDist += dMoveDist;
								stBrace.dBackDist -= dMoveDist;
								stBrace.bMove = true;
								if (stBrace.nIdx > 0 && !listBrace[stBrace.nIdx - 1].bLineLastBrace)
								{
									st_BRACE_SET_INFO stPrevBrace = listBrace[stBrace.nIdx - 1];
									stPrevBrace.dBackDist += dMoveDist;
									listBrace[stBrace.nIdx - 1] = stPrevBrace;
								}
							}
							stBrace.pt3dBrace = GetSettingPosition(dAngle, dPos, pt3dStart, e_BRACE_TERMINAL_POSITION.start);
							stBrace.strBraceName = GetBraceDir(line.Layer, stBrace.eBraceType, dAngle, out stBrace.dBraceAngle, out stBrace.strCaliber);
							// The count and slice are set to exactly one brace at nBraceStartIdx.
							stLineInfo.nBraceCnt = (stLineInfo.nRealBraceCnt = 1);
							stLineInfo.nBraceEndIdx = (stLineInfo.nBraceStartIdx = nBraceStartIdx);
							listBrace.Insert(stBrace.nIdx, stBrace);
						}
					}
					else
					{
						// Short runs, up to nExceptLength, get one four-way brace placed from
						// dStartDist without the offset search.
						st_BRACE_SET_INFO stBrace = default(st_BRACE_SET_INFO);
						stBrace.strAreaName = strAreaName;
						stBrace.nIdx = nBraceStartIdx;
						int nLineIdx = i;
						// In an offset run, a start distance shorter than the first line puts the
						// brace on that first line.
						if (stLineInfo.bOffsetNextLine)
						{
							if ((int)dStartDist < (int)dPrevLength)
							{
								nLineIdx = nFirstLineIdx;
							}
						}
						else if (bValveStart || bNearStart)
						{
							// Otherwise a valve or near end whose unit line is shorter than the
							// needed distance plus 150 moves to that unit line's midpoint plus
							// dMinMove. Example with a needed distance of 600: a unit line of 700
							// is below 750, giving 350 + dMinMove. A bStart line, or a run shorter
							// than the start distance, is centred.
							double dNeedDist = (bValveStart ? Global.dValveDist : Global.dNearDist);
							if (listUnitLine[stLineInfo.nUnitLineFirstIdx].line.Length < dNeedDist + 150.0)
							{
								dStartDist = listUnitLine[stLineInfo.nUnitLineFirstIdx].line.Length / 2.0 + Constants.dMinMove;
							}
						}
						else if (bStart)
						{
							dStartDist = dTotalLength / 2.0 + Constants.dMinMove;
						}
						else if (bValveEnd || bNearEnd)
						{
							dStartDist = dTotalLength - dEndDist;
							double dNeedDist = (bValveEnd ? Global.dValveDist : Global.dNearDist);
							if (listUnitLine[stLineInfo.nUnitLineEndIdx].line.Length < dNeedDist + 150.0)
							{
								dStartDist = listUnitLine[stLineInfo.nUnitLineEndIdx].line.Length / 2.0 + Constants.dMinMove;
							}
						}
						else if (dTotalLength < dStartDist)
						{
							dStartDist = dTotalLength / 2.0 + Constants.dMinMove;
						}
						if (bValveStart || bValveEnd)
						{
							stBrace.bValveBrace = true;
						}
						if (bNearStart || bNearEnd)
						{
							stBrace.bNearBrace = true;
						}
						stBrace.eEndDistType = eEndDistType;
						// A start brace within Constants.nStandardNearDist on a line that is not a
						// start line gets dt600 when its start caliber is at least the previous
						// line's end caliber. The type is stored on both the brace and the line
						// record, and the end is checked the same way against the next line.
						if ((int)dStartDist <= Constants.nStandardNearDist && !stLineInfo.bStart && stLineInfo.nStartCaliber >= listLineInfo[i - 1].nEndCaliber)
						{
							stBrace.eStartDistType = e_DIST_TYPE.dt600;
							stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
							listLineInfo[i] = stLineInfo;
						}
						if ((int)(dTotalLength - dStartDist) <= Constants.nStandardNearDist && !stLineInfo.bEnd && stLineInfo.nEndCaliber >= listLineInfo[i + 1].nStartCaliber)
						{
							stBrace.eEndDistType = e_DIST_TYPE.dt600;
							stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
							listLineInfo[i] = stLineInfo;
						}
						stBrace.bLineLastBrace = true;
						stBrace.eBraceType = e_BRACE_TYPE.FourWayBrace;
						stBrace.dFrontDist = dStartDist;
						stBrace.dBackDist = dTotalLength - dStartDist;
						// Unlike the other layouts, the unit-line lookup here uses dStartDist
						// directly as the local distance.
						nUnitIdx = GetUnitLineIndex(stBrace, nLineIdx, dStartDist, out dUnitPos, out dMoveDist);
						if (nUnitIdx < 0)
						{
							continue;
						}
						stBrace.nUnitLineIdx = nUnitIdx;
						stBrace.nLineIdx = nLineIdx;
						Line line = listUnitLine[nUnitIdx].line;
						Point3d pt3dStart = line.StartPoint;
						double dAngle = line.Angle;
						dPos = dUnitPos;
						stBrace.nVerBraceIdx = nVerNo++;
						stBrace.nHorBraceIdx = nHorNo++;
						stBrace.nFourBraceIdx = nFourNo++;
						stBrace.bVerticalStart = (stBrace.bVerticalEnd = true);
						stBrace.pt3dBrace = GetSettingPosition(dAngle, dPos, pt3dStart, e_BRACE_TERMINAL_POSITION.start);
						stBrace.strBraceName = GetBraceDir(line.Layer, stBrace.eBraceType, dAngle, out stBrace.dBraceAngle, out stBrace.strCaliber);
						// The insert index is nBraceStartIdx, the start of this run's slice.
						stBrace.nIdx = nBraceStartIdx;
						stLineInfo.nBraceCnt = (stLineInfo.nRealBraceCnt = 1);
						stLineInfo.nBraceEndIdx = (stLineInfo.nBraceStartIdx = nBraceStartIdx);
						listBrace.Insert(stBrace.nIdx, stBrace);
					}
					// The record is written back, and nShiftCnt becomes the new count minus the
					// old one for the later lines of this pass. Example: 3 old braces and 5 new
					// ones give a shift of 2.
					listLineInfo[i] = stLineInfo;
					nShiftCnt = stLineInfo.nRealBraceCnt - nOldRealBraceCnt;
				}
				// Renumbers every brace after the target's slice: nIdx becomes its list position,
				// and the series counters continue from the target's last numbers. Last numbers
				// and influence zone data are reset, and branch braces keep their values.
				for (int nBraceIdx = listLineInfo[nTargetIdx].nBraceEndIdx + 1; nBraceIdx < listBrace.Count; nBraceIdx++)
				{
					st_BRACE_SET_INFO stBrace = listBrace[nBraceIdx];
					if (!stBrace.bBranchBrace)
					{
						stBrace.nIdx = nBraceIdx;
						if (stBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace || stBrace.eBraceType == e_BRACE_TYPE.FourWayBrace)
						{
							stBrace.nHorBraceIdx = nHorNo++;
						}
						if (stBrace.eBraceType == e_BRACE_TYPE.VerticalBrace || stBrace.eBraceType == e_BRACE_TYPE.FourWayBrace)
						{
							stBrace.nVerBraceIdx = nVerNo++;
						}
						if (stBrace.eBraceType == e_BRACE_TYPE.FourWayBrace)
						{
							stBrace.nFourBraceIdx = nFourNo++;
						}
						stBrace.nHorLastNo = 0;
						stBrace.nVerLastNo = 0;
						stBrace.stInfluZoneInfo = default(st_INFLU_ZONE_INFO);
						listBrace[nBraceIdx] = stBrace;
					}
				}
			}
			// listBrace is the list taken from _dicTotBrace, so this stores the same object back.
			// An empty list leaves the stored entry empty.
			if (listBrace.Count > 0)
			{
				if (_dicTotBrace.ContainsKey(strAreaName))
				{
					_dicTotBrace[strAreaName] = listBrace;
				}
				else
				{
					_dicTotBrace.Add(strAreaName, listBrace);
				}
			}
			else if (_dicTotBrace.ContainsKey(strAreaName))
			{
				_dicTotBrace[strAreaName].Clear();
			}
		}
	}
}
