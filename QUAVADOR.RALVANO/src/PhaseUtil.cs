/*
 * Revit extension helpers that find the editable phase by its name and filter MEP spaces to that
 * phase. GetUsePhase scans the phases for one whose name, with spaces removed, equals
 * UseablePhaseName. The id and view overloads build on GetUsePhase and return InvalidElementId or
 * null when no such phase exists. The space helpers compare each space's phase parameter with that
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using RALVANOControl = QUAVADOR.RALVANO.Common.RALVANOControl;

namespace QUAVADOR.RALVANO
{
	public static class PhaseUtil
	{
		public static readonly string UseablePhaseName = "阶段1";

		public static ElementId GetUsePhaseId(this Document doc)
		{
			var phase = doc.GetUsePhase();
			if (phase == null)
			{
				return ElementId.InvalidElementId;
			}

			return phase.Id;
		}

		/// <summary>
		/// 获取可编辑阶段
		/// </summary>
		/// <param name="doc"></param>
		/// <returns></returns>
		public static Phase GetUsePhase(this Document doc)
		{
			var phases = doc.GetElements<Phase>(BuiltInCategory.OST_Phases);
			foreach (var phase in phases)
			{
				// Spaces are removed anywhere in the name, so "阶段 1" also matches. The first match
				// in collector order is returned.
				var name = phase.Name.Replace(" ", "").Trim();

				if (UseablePhaseName == name)
				{
					return phase;
				}
			}

			return null;
		}




		public static ElementId GetUsePhaseId(this View view)
		{
			var doc = view.Document;
			return doc.GetUsePhaseId();
		}

		public static Phase GetUsePhase(this View view)
		{
			var doc = view.Document;
			// Goes through the phase id, so when no phase exists the lookup yields null through
			// the as-cast.
			return (doc.GetElement(view.GetUsePhaseId()) as Phase);
		}

		public static void ValidateUsePhase(Phase phase)
		{
			if (phase == null)
			{
				// Turns a null phase into an exception whose message names the phase that was
				// expected.
				throw new Exception("操纵视图不存在，名称为“阶段1”的选项");
			}
		}
		/// <summary>
		/// 获取构件当前所在阶段
		/// </summary>
		/// <param name="space"></param>
		/// <returns></returns>
		public static ElementId GetCurrentPhaseId(this Space space)
		{
			// A null parameter result becomes InvalidElementId, so callers comparing ids never see
			// null.
			return space.GetParameterElementId(BuiltInParameter.ROOM_PHASE_ID) ?? ElementId.InvalidElementId;
		}

		/// <summary>
		/// 获取当前阶段下的所有空间
		/// </summary>
		/// <param name="doc"></param>
		/// <returns></returns>
		public static List<Space> GetUseSpaces(this Document doc)
		{
			var useId = doc.GetUsePhaseId();
			if (useId == null || useId == ElementId.InvalidElementId)
			{
				return new List<Space>();
			}

			var spaces = doc.GetElements<SpatialElement>(BuiltInCategory.OST_MEPSpaces).OfType<Space>();
			// Keeps spaces in the editable phase whose area, in Revit internal units, is greater
			// than 0.001.
			return
				spaces.Where(s => (s.GetCurrentPhaseId() == useId && s.Area > 0.001))
				.ToList();
		}

		/// <summary>
		/// 获取当前阶段下的所有空间
		/// </summary>
		/// <param name="collector"></param>
		/// <returns></returns>
		public static List<Space> GetUseSpaces(this FilteredElementCollector collector)
		{
			// Filters a clone so that the caller's collector is left unchanged.
			var spaces = collector.Clone().FilterElements<SpatialElement>(BuiltInCategory.OST_MEPSpaces).OfType<Space>().ToList();
			if (!spaces.Any())
				return spaces;
			// The document comes from the first space, which is why an empty list returns before
			// any phase lookup.
			var doc = spaces[0].Document;
			var useId = doc.GetUsePhaseId();
			if (useId == null || useId == ElementId.InvalidElementId)
			{
				return new List<Space>();
			}

			// Unlike the Document overload, this one filters with IsSpace and does not compare
			// phase or area.
			return spaces.Where(s => s.IsSpace())
			.ToList();
		}

		public static bool IsPhase1Space(this Space space)
		{
			var doc = space.Document;
			var useId = doc.GetUsePhaseId();

			// When no editable phase exists, useId is InvalidElementId, which matches only a space
			// whose phase parameter is also missing.
			return space.GetCurrentPhaseId() == useId;
		}

		/// <summary>
		/// 是否同一视图下的空间
		/// </summary>
		/// <param name="space"></param>
		/// <returns></returns>
		public static bool IsViewLevel(this Space space)
		{
			var doc = space.Document;
			var view = doc.GetUseView();
			if (view == null)
			{
				return false;
			}
			// Because of the null-conditionals, a space with no level matches a view with no
			// generated level.
			return space.Level?.Id == view.GenLevel?.Id;
		}

	}
}
