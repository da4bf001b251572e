// Character manager class wich extends Unity MonoBehaviour class   
public class CharacterManager : UnityEngine.MonoBehaviour { 
      /// <summary>
      /// Paired with managerCharacter; Unity serializes both public fields, so they can be set in
      /// the Inspector.
      /// </summary>
      public CharacterData managerData;
      public UnityEngine.GameObject managerCharacter;

      // Character type enum
      public enum CHARACTERTYPE { playerKnight, playerArcher, playerHealer, enemyKnight, enemyArcher, enemyHealer };
}
