/*
 * Implements two letter ciphers over the 33-letter Russian alphabet, Ё included. The decimation
 * cipher multiplies each letter's index by a key modulo 33. Its decryption multiplies by the key's
 * modular inverse from ModInverse, so only keys coprime with 33 can be decrypted. The autokey
 * Vigenère cipher adds a key stream built by GenerateVigenereKey from the filtered primer followed
 * by the plaintext letters, and decryption rebuilds that stream from the letters it recovers. In
 * both ciphers letters keep their case, and other characters pass through unchanged without
 * advancing the key.
 */
using System;
using System.Linq;
using System.Text;

namespace WpfApp1
{
    public partial class MainWindow
    {
        #region Алгоритмы
        /// <summary>
        /// Tries every x from 1 to mod-1 and returns the smallest with a*x ≡ 1; for a=2, mod=33
        /// that is 17, since 34 % 33 = 1. It throws when a shares a factor with mod (3 or 11 for
        /// 33) or reduces to 0.
        /// </summary>
        private int ModInverse(int a, int mod)
        {
            // Reducing first keeps a*x below mod², so a large a cannot overflow the product.
            a = a % mod;
            for (int x = 1; x < mod; x++)
            {
                if ((a * x) % mod == 1)
                    return x;
            }
            throw new Exception("Модульная инверсия не найдена.");
        }
        private string EncryptText(string input, int key)
        {

            string upperAlphabet = "АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ";
            string lowerAlphabet = upperAlphabet.ToLower();
            // Reducing first, as ModInverse does, keeps index*key below 33², so large keys cannot
            // overflow the product.
            key = key % upperAlphabet.Length;
            StringBuilder encryptedText = new StringBuilder();

            foreach (char letter in input)
            {
                // Upper and lower case are looked up in separate alphabets at the same indices, so
                // the output letter keeps the input's case.
                if (upperAlphabet.Contains(letter))
                {
                    int index = upperAlphabet.IndexOf(letter);
                    // Example with key 2: П has index 16, giving 32, Я; р has index 17, giving 34
                    // % 33 = 1, б. With a key sharing a factor with 33, several letters land on
                    // the same index.
                    int encryptedIndex = (index * key) % upperAlphabet.Length;
                    encryptedText.Append(upperAlphabet[encryptedIndex]);
                }
                else if (lowerAlphabet.Contains(letter))
                {
                    int index = lowerAlphabet.IndexOf(letter);
                    int encryptedIndex = (index * key) % upperAlphabet.Length;
                    encryptedText.Append(lowerAlphabet[encryptedIndex]);
                }
                else
                {
                    encryptedText.Append(letter);
                }
            }

            return encryptedText.ToString();
        }

        private string DecryptText(string input, int key)
        {
            // Throws before any text is read if the key has no inverse modulo 33; ModInverse
            // reduces the key first, so 100000001 acts as 2.
            int modInverseKey = ModInverse(key, 33);
            string upperAlphabet = "АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ";
            string lowerAlphabet = upperAlphabet.ToLower();
            StringBuilder decryptedText = new StringBuilder();

            foreach (char letter in input)
            {
                if (upperAlphabet.Contains(letter))
                {
                    int index = upperAlphabet.IndexOf(letter);
                    // Example with key 2, inverse 17: Я is 32, 32*17 = 544, 544 % 33 = 16, П.
                    int decryptedIndex = (index * modInverseKey) % upperAlphabet.Length;
                    decryptedText.Append(upperAlphabet[decryptedIndex]);
                }
                else if (lowerAlphabet.Contains(letter))
                {
                    int index = lowerAlphabet.IndexOf(letter);
                    int decryptedIndex = (index * modInverseKey) % upperAlphabet.Length;
                    decryptedText.Append(lowerAlphabet[decryptedIndex]);
                }
                else
                {
                    decryptedText.Append(letter);
                }
            }
            return decryptedText.ToString();
        }

        /// <summary>
        /// Euclid's algorithm; for (12, 33) the pairs go (33,12), (12,9), (9,3), (3,0), returning
        /// 3.
        /// </summary>
        private int GCD(int a, int b)
        {
            while (b != 0)
            {
                int temp = b;
                b = a % b;
                a = temp;
            }
            return a;
        }
        #endregion

        #region Шифр Виженера с самогенерирующимся ключом

        private string FilterKey(string key)
        {
            string alphabet = "АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ";
            // Keeps only characters whose uppercase form is in the alphabet and returns them
            // uppercased, so spaces, digits and Latin letters drop out; a key made only of such
            // characters becomes empty.
            return new string(key.Where(c => alphabet.Contains(char.ToUpper(c))).ToArray()).ToUpper();
        }

        private string GenerateVigenereKey(string text, string key)
        {
            key = FilterKey(key);

            // The stream is the primer followed by each Russian letter of the text, so it is never
            // shorter than the number of letters the encryption loop consumes.
            StringBuilder resultKey = new StringBuilder(key);
            foreach (var letter in text)
                if ("АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ".Contains(char.ToUpper(letter)))
                    resultKey.Append(letter);
            return resultKey.ToString().ToUpper();
        }

        private string EncryptText_Vigenere(string input, string key)
        {
            string alphabet = "АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ";
            string generatedKey = GenerateVigenereKey(input, key);

            StringBuilder encryptedText = new StringBuilder();
            // j counts only alphabet letters, so punctuation and spaces do not use up a key
            // letter.
            for (int i = 0, j = 0; i < input.Length; i++)
            {
                char letter = input[i];
                if (alphabet.Contains(char.ToUpper(letter)))
                {
                    int m = alphabet.IndexOf(char.ToUpper(letter));
                    int k = alphabet.IndexOf(generatedKey[j]);
                    // Example with key КЛЮЧ: П (16) plus К (11) gives 27, Ъ.
                    int encryptedIndex = (m + k) % alphabet.Length;
                    encryptedText.Append(char.IsLower(letter) ? char.ToLower(alphabet[encryptedIndex]) : alphabet[encryptedIndex]);
                    j++;
                }
                else
                {
                    encryptedText.Append(letter);
                }
            }

            return encryptedText.ToString();
        }

        private string DecryptText_Vigenere(string input, string key)
        {
            string alphabet = "АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ";
            // Ключ продолжается уже расшифрованными буквами
            StringBuilder generatedKey = new StringBuilder(FilterKey(key));

            StringBuilder decryptedText = new StringBuilder();
            for (int i = 0, j = 0; i < input.Length; i++)
            {
                char letter = input[i];
                if (alphabet.Contains(char.ToUpper(letter)))
                {
                    int m = alphabet.IndexOf(char.ToUpper(letter));
                    // With an empty primer the encryptor added each letter to itself, c = 2m mod
                    // 33, so the else branch recovers m as c times 17, the inverse of 2: Я (32)
                    // gives 544 % 33 = 16, П.
                    int decryptedIndex;
                    // The stream holds the primer plus one letter per recovered letter, so its
                    // length is primer length + j. This branch is therefore taken for every letter
                    // exactly when the primer is non-empty.
                    if (j < generatedKey.Length)
                    {
                        int k = alphabet.IndexOf(generatedKey[j]);
                        decryptedIndex = (m - k + alphabet.Length) % alphabet.Length;
                    }
                    else
                        decryptedIndex = m * ModInverse(2, alphabet.Length) % alphabet.Length;
                    decryptedText.Append(char.IsLower(letter) ? char.ToLower(alphabet[decryptedIndex]) : alphabet[decryptedIndex]);
                    // Appends the uppercase letter, matching GenerateVigenereKey's uppercased
                    // stream, so later key indices equal the encryptor's.
                    generatedKey.Append(alphabet[decryptedIndex]);
                    j++;
                }
                else
                {
                    decryptedText.Append(letter);
                }
            }

            return decryptedText.ToString();
        }
        #endregion
    }
}
