/*
 * Popup listing what an island requires before it can be used. Open stores the requirement data
 * and fills the localized description and island picture. Show rebuilds the cell list from the
 * stored requirements each time it appears. OK opens crafting for the needed construction; other
 * requirement kinds are not acted on.
 */
using System;
using System.Collections.Generic;
using Acme.Gui;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Islands.Data;
using Survival.Islands.View.Windows.View;
using Things.Models;
using UnityEngine;
using static Survival.Islands.Data.IslandRequiredModel;

namespace Survival.Islands.View.Windows.Managers
{
    public class RequestManager : AbstractWindowManager, IOpen<IslandCheckConditions.DataForRequirementWindow>, IPopUp
    {
        private readonly IslandConditionsView _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localizationManager;
        private readonly IslandPrefabs _islands;
        private readonly Items _items;
        private readonly Survival.Windows.Panels.HudControlsManager _hudControlsManager;

        /// <summary>
        /// Set by Open and read by Show, so Open must precede Show.
        /// </summary>
        private IslandRequiredModel _requirements;
        private IslandModel _model;
        /// <summary>
        /// The single requirement the OK button acts on, separate from the full list shown in
        /// cells.
        /// </summary>
        private Requirement _need;

        public RequestManager(IslandConditionsView view, OnBack onBack, LocalizationManager localizationManager, IslandPrefabs islands, Items items, Survival.Windows.Panels.HudControlsManager hudControlsManager) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localizationManager = localizationManager;
            _islands = islands;
            _items = items;
            _hudControlsManager = hudControlsManager;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnOk);
        }

        /// <summary>
        /// Cells are cleared before being rebuilt, so repeated Show calls do not stack duplicates.
        /// </summary>
        public override void Show()
        {
            base.Show();
            _view.ClearCells();
            CreateRequestCells();
        }

        public void Open(IslandCheckConditions.DataForRequirementWindow value)
        {
            _requirements = value.Requirements;
            _model = value.Model;
            _need = value.Need;
            // The island model supplies a description key looked up in the "Islands" table.
            _view.SetTextDescription(_localizationManager.Get("Islands", _model.GetDescription()));
            _view.SetIcon(_islands.GetPicture(_model.IslandType));
        }

        /// <summary>
        /// Only requirements flagged as Constructions lead anywhere, by opening crafting for their
        /// uid. Any other kind only logs an error and leaves the popup open.
        /// </summary>
        private void OnOk()
        {
            string uidNeedRes = _need.Uid;
        
            if (_need.Constructions)
            {
                _hudControlsManager.CraftOpen(uidNeedRes);
                return;
            }
            Debug.LogErrorFormat("[{0}]\n Item requirement not yet implemented!", GetType());
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
        
        /// <summary>
        /// One cell per requirement, in list order. Each requirement uid is expected to match an
        /// item in _items.List; the icon comes from that item and the name from the localization
        /// table keyed by the uid.
        /// </summary>
        private void CreateRequestCells()
        {
            foreach (var requirement in _requirements.Requirements)
            {
                var item = _items.List.Find((i) => requirement.Uid == i.Uid.Uid);
                _view.CreateCell(item.Icon, _localizationManager.Get(requirement.Uid, "Name"), requirement.Count);
            }
        }
    }
}
