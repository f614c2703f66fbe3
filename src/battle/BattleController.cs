using UnityEngine;
using System.Collections.Generic;
using model;
using GUI.battleInterface;

namespace battle
{
    /// <summary>
    /// Keeps track of the models on the stage and begins the battle once an enemy's agro radius
    /// reaches a model of the other team; from then on it holds the teams and the battle interface.
    /// </summary>
    public class BattleController
    {
        private bool _inBattle;
        private List<GameStageModel> _models;
        // Sorted by team id, so the interface gets team 0 first.
        private SortedDictionary<int, Team> _teams;
        private BattleGUIController _battleGUIController;

        public BattleController() { }

        public bool inBattle
        {
            get { return _inBattle; }
        }

        /// <summary>
        /// Null until a battle begins; the battle interface's panels reach the navigation through it.
        /// </summary>
        public BattleGUIController BattleGUIController
        {
            get { return _battleGUIController; }
        }

        public void construct()
        {
            _inBattle = false;
            _models = new List<GameStageModel>();
            _teams = new SortedDictionary<int, Team>();
        }

        /// <summary>
        /// Each model reports here at its start and on every move. While no battle runs, a
        /// battle-ready enemy within its own _agroRadius of a battle-ready model of another team
        /// begins the battle.
        /// </summary>
        public void PositionChange(GameObject gObj)
        {
            GameStageModel model = gObj.GetComponent<GameStageModel>();
            if (model != null && !_models.Contains(model))
            {
                _models.Add(model);
            }

            if (_inBattle) { return; }

            foreach (GameStageModel enemy in _models)
            {
                if (!enemy._enemy || !enemy._battleReady) { continue; }

                Vector3 enemyPos = enemy.transform.position;
                foreach (GameStageModel other in _models)
                {
                    if (!other._battleReady || other.teamID == enemy.teamID) { continue; }

                    Vector3 otherPos = other.transform.position;
                    if (GenericFunctions.getHypotenuse(enemyPos.x, enemyPos.y, otherPos.x, otherPos.y) <= enemy._agroRadius)
                    {
                        BattleBegin();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The team of the model that the user controls, or -1 if there is none.
        /// </summary>
        public int GetMyTeamID()
        {
            foreach (GameStageModel model in _models)
            {
                if (model._controlledByUser)
                {
                    return model.teamID;
                }
            }
            return -1;
        }

        /// <summary>
        /// Every battle-ready model joins the team of its teamID and readies its weapon; then the
        /// battle interface is built with a panel per team and its first action selected.
        /// </summary>
        private void BattleBegin()
        {
            _inBattle = true;

            foreach (GameStageModel model in _models)
            {
                if (!model._battleReady) { continue; }

                Team team = null;
                if (!_teams.TryGetValue(model.teamID, out team))
                {
                    team = new Team(model.teamID);
                    _teams.Add(model.teamID, team);
                }
                team.Add(model.gameObject);

                model.inBattle = true;
                model.BattleAboutToBegin();
            }

            _battleGUIController = new BattleGUIController();
            _battleGUIController.Construct();
            _battleGUIController.CreateNewGUI();
            foreach (Team team in _teams.Values)
            {
                _battleGUIController.AddTeam(team);
            }
            _battleGUIController.SelectBattleActionAuto();
        }
    }
}
